using UnityEngine;

/// <summary>
/// Keeps the player's sleep level and walks the player while awake: 0 awake, 1 asleep (menus and
/// camera flights), 2 deep (the high part of the goal flight).
/// </summary>
[System.Serializable]
public class GamePlayerController : MonoBehaviour
{
	public	float	itsWalkSpeed;
	public	float	itsTurnSpeed;

	private	Transform			itsTransform;
	private	CharacterController	itsCharacterController;
	private	int					itsSleepLevel;


	public GamePlayerController()
	{
		itsWalkSpeed=5;
		itsTurnSpeed=90;
	}

	public virtual void Awake ()
	{
		itsTransform=transform;
		itsCharacterController=GetComponent<CharacterController>();
		// The player starts asleep; StartupScreenAction wakes it.
		itsSleepLevel=1;
	}

	public virtual void Update ()
	{
		if (itsSleepLevel<1)
		{
			// Horizontal turns about the world up, Vertical walks along the facing.
			itsTransform.Rotate(Vector3.up*Input.GetAxis("Horizontal")*itsTurnSpeed*Time.deltaTime,Space.World);
			itsCharacterController.SimpleMove(itsTransform.forward*Input.GetAxis("Vertical")*itsWalkSpeed);
		}
	}

	/// <summary>
	/// Keeps the level and tells the whole player hierarchy (launcher, compass, light).
	/// </summary>
	public virtual void SetSleepLevel(int theLevel)
	{
		itsSleepLevel=theLevel;
		BroadcastMessage("ChangeSleepLevel",theLevel,SendMessageOptions.DontRequireReceiver);
	}

	public virtual int RefSleepLevel() { return itsSleepLevel; }
}
