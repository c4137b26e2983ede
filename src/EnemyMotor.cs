using UnityEngine;

/// <summary>
/// Walks an enemy round its patrol circle, runs it at a chase target and hurts what it reaches,
/// and takes the blasts that knock it down.
/// </summary>
[System.Serializable]
public class EnemyMotor : MonoBehaviour
{
	public	float	itsWalkSpeed;
	public	float	itsRunSpeed;
	public	float	itsAttackSight;
	public	float	itsDamage;
	public	float	itsHitPoint;
	public	int		itsScore;
	public	float	itsKnockDownTime;

	private	Transform					itsTransform;
	private	BillboardCharacterHandler	itsBillboard;
	private	Vector3						itsCenter;
	private	float						itsRadius;
	private	float						itsTurnDirection;
	private	GameObject					itsChaseTarget;
	private	Transform					itsChaseTransform;
	private	float						itsDamageTime;
	private	float						itsStandUpTime;
	private	bool						isKnockDown;


	public EnemyMotor()
	{
		itsWalkSpeed=1;
		itsRunSpeed=3;
		itsAttackSight=1;
		itsDamage=1;
		itsHitPoint=5;
		itsScore=10;
		itsKnockDownTime=3;
	}

	public virtual void Awake ()
	{
		itsTransform=transform;
		itsBillboard=(BillboardCharacterHandler)GetComponent(typeof(BillboardCharacterHandler));
		itsDamageTime=0;
		isKnockDown=false;
	}

	/// <summary>
	/// Places the enemy facing theAngle degrees of yaw. It walks round theCenter on a circle of
	/// theRadius, clockwise seen from above when it faces that way: at (0, 0, 2) from the centre,
	/// facing +x goes clockwise and facing -x the other way.
	/// </summary>
	public virtual void Deploy(Vector3 thePosition,float theAngle,Vector3 theCenter,float theRadius)
	{
		Vector3	theOffset;

		itsTransform.position=thePosition;
		itsTransform.eulerAngles=new Vector3(0,theAngle,0);
		itsCenter=theCenter;
		itsRadius=theRadius;
		theOffset=thePosition-theCenter;
		theOffset.y=0;
		itsTurnDirection=Mathf.Sign(Vector3.Dot(Vector3.Cross(Vector3.up,theOffset),itsTransform.forward));
	}

	/// <summary>
	/// A target starts the chase; null ends it and the patrol goes on.
	/// </summary>
	public virtual void SetChaseTarget(GameObject theTarget)
	{
		itsChaseTarget=theTarget;
		itsChaseTransform=theTarget?theTarget.transform:null;
	}

	public virtual void Update ()
	{
		if (isKnockDown)
		{
			if (Time.time<itsStandUpTime) return;
			isKnockDown=false;
			itsBillboard.StandUp();
		}

		if (itsChaseTarget) Chase();
		else Patrol();
	}

	private void Patrol()
	{
		Vector3	theOffset;
		Vector3	theTarget;
		Vector3	theMove;
		float	theStep;

		theOffset=itsTransform.position-itsCenter;
		theOffset.y=0;
		// One step round the circle; off it (after a chase) it walks straight for that point.
		theStep=itsTurnDirection*itsWalkSpeed*Time.deltaTime/itsRadius*Mathf.Rad2Deg;
		theTarget=itsCenter+Quaternion.AngleAxis(theStep,Vector3.up)*theOffset.normalized*itsRadius;
		theTarget.y=itsTransform.position.y;
		theMove=Vector3.MoveTowards(itsTransform.position,theTarget,itsWalkSpeed*Time.deltaTime)-itsTransform.position;
		itsTransform.position+=theMove;
		if (0<theMove.magnitude) itsTransform.rotation=Quaternion.LookRotation(theMove);
	}

	private void Chase()
	{
		Vector3	theOffset;
		float	theDistance;

		theOffset=itsChaseTransform.position-itsTransform.position;
		theOffset.y=0;
		theDistance=theOffset.magnitude;
		if (0<theDistance) itsTransform.rotation=Quaternion.LookRotation(theOffset);

		if (itsAttackSight<theDistance) itsTransform.position+=theOffset/theDistance*Mathf.Min(itsRunSpeed*Time.deltaTime,theDistance-itsAttackSight);
		else if (itsDamageTime<=Time.time)
		{
			// Within reach it hurts the target at most once a second.
			itsDamageTime=Time.time+1;
			itsChaseTarget.BroadcastMessage("OnDamage",itsDamage,SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// A blast knocks the enemy down and takes hit points by its strength. With points left it gets
	/// up itsKnockDownTime after the last blast; with none it scores and goes, leaving its body.
	/// </summary>
	public virtual void OnExplosion(Vector3 thePower)
	{
		RaycastHit	theHit;
		float		theGroundHeight;

		// Already out of hit points: the object goes at the end of this frame.
		if (itsHitPoint<=0) return;

		itsHitPoint-=thePower.magnitude;
		if (!isKnockDown)
		{
			isKnockDown=true;
			itsBillboard.KnockDown();
			theGroundHeight=0;
			if (Physics.Raycast(itsTransform.position,Vector3.down,out theHit)) theGroundHeight=theHit.point.y;
			itsBillboard.CheckGround(theGroundHeight);
		}
		itsStandUpTime=Time.time+itsKnockDownTime;

		if (itsHitPoint<=0)
		{
			((GameScoreProbe)GetComponent(typeof(GameScoreProbe))).IncreaseScore(itsScore);
			Destroy(gameObject);
		}
	}
}
