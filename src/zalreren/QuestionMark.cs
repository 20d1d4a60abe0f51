/*
 * Fades its sprite's alpha in or out at 10 per second. The caller must call Show or Hide every
 * frame, and the alpha can pass 0 or 1 by one frame's step.
 */
using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// ?挙動
	/// </summary>
	public class QuestionMark : MonoBehaviour {

		private SpriteRenderer _sprite;
		// Use this for initialization
		void Start () 
		{
			_sprite = GetComponent<SpriteRenderer>();
		}
		
		public void Hide()
		{
			Color color = _sprite.color;
			if(color.a > 0f)
			{
				color.a -= 10f * Time.deltaTime;
			}
			_sprite.color = color;
		}

		public void Show()
		{
			Color color = _sprite.color;
			if(color.a < 1f)
			{
				color.a += 10f * Time.deltaTime;
			}
			_sprite.color = color;
		}
	}
}
