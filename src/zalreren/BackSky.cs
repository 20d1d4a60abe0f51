/*
 * Scrolls each child left at a fixed speed. When a child passes resetXPos it is placed exactly at
 * the mirrored x on the right, and it can get a new random height and uniform scale.
 */
using UnityEngine;

namespace zalreren
{
	/// <summary>
	/// ランダムで動くオブジェクト
	/// </summary>
	public class BackSky : MonoBehaviour 
	{
		private Transform[] children;

		public float speed = 0.05f;
		public float resetXPos = -1f;

		public bool isRandomY;
		public float resetYPosMin;
		public float resetYPosMax;

		public bool isRandomScale;
		public float resetScaleMin = 1f;
		public float resetScaleMax = 1f;

		// Use this for initialization
		void Start () 
		{
			children = new Transform[transform.childCount];

			for(int i=0;i<transform.childCount;i++)
			{
				children[i] = transform.GetChild(i);
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			for(int i=0;i<transform.childCount;i++)
			{
				Vector3 pos = children[i].localPosition ;
				pos.x -= speed * Time.deltaTime;

				if( pos.x <= resetXPos)
				{
					// The overshoot is dropped here: with resetXPos at -1, every wrapped child
					// restarts at exactly x 1.
					pos.x = resetXPos * -1f ;

					if( this.isRandomY )
					{
						pos.y = Random.Range( this.resetYPosMin , this.resetYPosMax );
					}

					if( this.isRandomScale )
					{
						// Only x and y are scaled, together, by the same value; z stays at 1.
						float value = Random.Range( resetScaleMin , resetScaleMax );
						this.children[i].localScale = new Vector3(value , value , 1f);
					}
				}

				children[i].localPosition = pos;
			}
		}
	}
}
