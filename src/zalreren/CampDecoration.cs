/*
 * Shows decoration objects one at a time as progress builds: every m_AddRate calls to AddDeco
 * reveal the next hidden decoration and replay an effect at its spot. Init must run first to hide
 * the decorations and set both counters to zero.
 */
using UnityEngine;

namespace zalreren
{
	/// <summary>
	/// キャンプ装飾
	/// </summary>
	public class CampDecoration : MonoBehaviour 
	{
		[SerializeField] private GameObject m_Effect;		// デコるエフェクト
		[SerializeField] private int m_DecoCnt;				// 装飾オブジェクト数
		[SerializeField] private GameObject[] m_Decorations;// 装飾オブジェクト
		[SerializeField] private int m_WkCnt;				// 装飾の数
		[SerializeField] private int m_AddRate = 3;		// 加算する装飾の数

		// Use this for initialization
		void Start () 
		{
			
		}
		
		// Update is called once per frame
		void Update () 
		{
			
		}

		public void Init()
		{
			this.m_DecoCnt = 0;
			this.m_WkCnt = 0;

			for (int i = 0; i < this.m_Decorations.Length; i++)
			{
				this.m_Decorations[i].SetActive(false);
			}
		}

		// 装飾を追加
		public void AddDeco ()
		{
			// Once every decoration is shown, further calls do nothing.
			if (this.m_DecoCnt >= this.m_Decorations.Length) return;

			this.m_WkCnt++;

			if (this.m_WkCnt >= this.m_AddRate)
			{
				PlayEffect();
				this.m_WkCnt = 0;
				this.m_Decorations[this.m_DecoCnt].SetActive(true);
				this.m_DecoCnt++;
			}
		}

		private void PlayEffect()
		{
			// Turning the effect off and on again restarts it. This must happen before m_DecoCnt
			// goes up, so the effect lands on the decoration being revealed.
			this.m_Effect.SetActive(false);
			this.m_Effect.SetActive(true);
			this.m_Effect.transform.position = this.m_Decorations[this.m_DecoCnt].transform.position;
		}
	}
}
