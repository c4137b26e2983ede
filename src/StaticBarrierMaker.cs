/*
 * Builds a fixed circular layout as children of this object in one MakeBarriers call. It places
 * eight marker stones, a ring of barrier blocks at radius 120 and four arcs of posts at radius 60.
 * Each instance is placed in world space and rotated about the world origin before it is parented,
 * and each gets a name built from its set letter and a three-digit index.
 */
using UnityEngine;

[System.Serializable]
public class StaticBarrierMaker : MonoBehaviour
{
	public	GameObject itsMarkerStone;
	public	GameObject itsBarrierBlock;
	public	GameObject itsBarrierPost;


	public virtual void MakeBarriers()
	{
		Transform	theTransform=null;
		GameObject	theObjectInstance=null;

		theTransform=transform;

		// The stones sit in pairs 1.57 either side of an axis at distance 60.5, one pair at each
		// of the four axis ends, and each stone has its own height.
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(-1.57f,0.16f,60.5f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneNw";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(1.57f,0.15f,60.5f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneNe";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(60.5f,0.24f,1.57f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneEn";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(60.5f,0.24f,-1.57f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneEs";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(1.57f,0.36f,-60.5f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneSe";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(-1.57f,0.28f,-60.5f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneSw";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(-60.5f,0.11f,-1.57f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneWs";
		
		theObjectInstance=Instantiate(itsMarkerStone,new Vector3(-60.5f,0.14f,1.57f),Quaternion.identity);
		theObjectInstance.transform.parent=theTransform;
		theObjectInstance.name="MarkerStoneWn";


		// Each degree gets two blocks, offset by -0.25° and +0.25° and with heights 0.0002 apart,
		// so 720 blocks cover the full circle. For example, cntr 10 gives blocks at 9.75° and
		// 10.25°, named BarrierBlockA010 and BarrierBlockB010.
		for (int cntr=0;cntr<360;cntr++)
		{
			theObjectInstance=Instantiate(itsBarrierBlock,new Vector3(0,0.4999f,120),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr-.25f);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierBlockA"+cntr.ToString("D3");

			theObjectInstance=Instantiate(itsBarrierBlock,new Vector3(0,0.5001f,120),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr+.25f);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierBlockB"+cntr.ToString("D3");
		}

		// Each quarter gets posts from 1.5° to 88.5° in 1.5° steps, repeated at +90, +180 and
		// +270, for 236 posts in all. The angles 0, 90, 180 and 270 get no post. For example, cntr
		// 1 yields posts at 1.5°, 91.5°, 181.5° and 271.5°.
		for (int cntr=1;cntr<60;cntr++)
		{
			theObjectInstance=Instantiate(itsBarrierPost,new Vector3(0,1,60),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr*1.5f);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierPostA"+cntr.ToString("D3");

			theObjectInstance=Instantiate(itsBarrierPost,new Vector3(0,1,60),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr*1.5f+90);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierPostB"+cntr.ToString("D3");

			theObjectInstance=Instantiate(itsBarrierPost,new Vector3(0,1,60),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr*1.5f+180);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierPostC"+cntr.ToString("D3");

			theObjectInstance=Instantiate(itsBarrierPost,new Vector3(0,1,60),Quaternion.identity);
			theObjectInstance.transform.RotateAround(Vector3.zero,Vector3.up,cntr*1.5f+270);
			theObjectInstance.transform.parent=theTransform;
			theObjectInstance.name="BarrierPostD"+cntr.ToString("D3");
		}
	}

}
