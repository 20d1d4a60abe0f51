/*
 * Lays the children out in a row spaced by interval and centred on the parent, then scrolls them
 * slowly left. A child that reaches the left end moves across to the right end with its starting y
 * restored.
 */
using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// 遠くのオブジェクト
	/// </summary>
	public class BackScreen : MonoBehaviour 
	{
		public float interval = 0.2f;
		public float skySpeed = 0.05f;

		private Transform[] children;
		private Vector3[] resetPos;
		public Vector3 firstPos;

		// Use this for initialization
		void Start () 
		{
			this.firstPos = Vector3.zero;

			// This uses integer division. Five children with interval 0.2 give -0.4, so the
			// children sit at -0.4, -0.2, 0, 0.2 and 0.4.
			this.firstPos.x = -(this.transform.childCount / 2) * this.interval;

			children = new Transform[transform.childCount];
			resetPos = new Vector3[children.Length];

			for(int i=0;i<transform.childCount;i++)
			{
				children[i] = transform.GetChild(i);
				Vector3 pos = new Vector3( this.interval * i , children[i].transform.localPosition.y , this.transform.localPosition.z) + firstPos;
				children[i].localPosition = pos;
				resetPos[i] = pos;
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			for(int i=0;i<transform.childCount;i++)
			{
				Vector3 pos = children[i].localPosition ;

				pos.x -= skySpeed * Time.deltaTime;

				if( pos.x <= this.firstPos.x )
				{
					// The wrap adds twice the left end, so -0.4 becomes 0.4.
					pos.x += this.firstPos.x * -2f ;
					pos.y =	 resetPos[i].y;
				}

				children[i].localPosition = pos;
			}
		}
	}
}
