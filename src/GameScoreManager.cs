using UnityEngine;

/// <summary>
/// Keeps the round's score and clock on the world dice, shows both, and sends the calamity near
/// the end of the clock.
/// </summary>
[System.Serializable]
public class GameScoreManager : MonoBehaviour
{
	public	float		itsTimeLimit;
	public	float		itsCalamityTime;
	public	GameObject	itsMeteorGenerator;
	public	GUIStyle	itsDisplayStyle;

	private	int			itsScore;
	private	bool		isGameBusy;
	private	bool		isGameOver;
	private	bool		isDisplay;
	private	bool		isDoubleScore;
	private	bool		isCalamity;
	private	bool		isFadeout;
	private	float		itsEndTime;
	private	float		itsTimeLeft;
	private	float		itsDisplayAlpha;
	private	Matrix4x4	itsGuiMatrix;


	public GameScoreManager()
	{
		itsTimeLimit=180;
		// MeteorGeneratorAction drops about 80 meteors at 0.25 s each, so it starts 20 s early.
		itsCalamityTime=20;
	}

	public virtual void Awake ()
	{
		itsScore=0;
		isGameBusy=false;
		isGameOver=false;
		isDisplay=false;
		isDoubleScore=false;
		isCalamity=false;
		isFadeout=false;
		itsDisplayAlpha=1;
		itsGuiMatrix=ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
	}

	public virtual void Update ()
	{
		if (isGameBusy)
		{
			itsTimeLeft=Mathf.Max(itsEndTime-Time.time,0);
			if (!isCalamity && itsTimeLeft<=itsCalamityTime)
			{
				isCalamity=true;
				Instantiate(itsMeteorGenerator);
			}
			// Running out of time ends the round; GameWorldController sees it through RefGameBusy.
			if (itsTimeLeft<=0) GameEnd();
		}

		if (isFadeout && 0<itsDisplayAlpha) itsDisplayAlpha=Mathf.Max(itsDisplayAlpha-Time.deltaTime,0);
	}

	public virtual void OnGUI ()
	{
		Color	theColor;

		if (isDisplay && 0<itsDisplayAlpha)
		{
			useGUILayout=false;
			GUI.matrix=itsGuiMatrix;
			theColor=itsDisplayStyle.normal.textColor;
			theColor.a=itsDisplayAlpha;
			itsDisplayStyle.normal.textColor=theColor;
			GUI.Label(new Rect(20,10,300,30),"得点 "+itsScore.ToString(),itsDisplayStyle);
			GUI.Label(new Rect(20,40,300,30),"残り "+Mathf.FloorToInt(itsTimeLeft).ToString(),itsDisplayStyle);
		}
	}

	public virtual void GameStart()
	{
		itsEndTime=Time.time+itsTimeLimit;
		itsTimeLeft=itsTimeLimit;
		isGameBusy=true;
		isDisplay=true;
	}

	/// <summary>
	/// Stops the clock; the score stays shown and later points are lost.
	/// </summary>
	public virtual void GameEnd()
	{
		isGameBusy=false;
		isGameOver=true;
	}

	/// <summary>
	/// Points count from the set-up until the round ends, twice over after SetDoubleScore.
	/// </summary>
	public virtual void IncreaseScore(int theScore)
	{
		if (!isGameOver) itsScore+=isDoubleScore?theScore*2:theScore;
	}

	public virtual void SetDoubleScore() { isDoubleScore=true; }

	public virtual bool RefGameBusy() { return isGameBusy; }

	public virtual void GuiFadeout() { isFadeout=true; }

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) { itsGuiMatrix=theGuiMatrix; }
}
