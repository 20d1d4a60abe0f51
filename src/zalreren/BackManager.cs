/*
 * Picks a night or noon look for the background at random, tints each BackMove layer with that
 * style's colours and shows only the sky screen, sky object and moving object that belong to it.
 * It also passes move commands (first position, forward, back, wait) on to every BackMove in
 * bgMoving, and exposes the style's ground colour. One instance is kept alive across scene loads.
 */
using UnityEngine;

namespace zalreren
{
	/// <summary>
	/// 背景の統括
	/// </summary>
	public class BackManager : SingletonMonoBehaviour<BackManager>
	{
		public bool isDebug;

		private Color nowGroundColor;

		/// <summary>
		/// Night is 0 and Noon is 1. These values index skyBackscreen, skyObjects and
		/// skyMovingObjects, so each array needs at least two entries with the night object first.
		/// </summary>
		public enum eStyle
		{
			Night,
			Noon
		}
		public BGColors colorsNoon;
		public BGColors colorsNight;
		private BGColors nowColors = new BGColors();
		public eStyle nowStyle;

		public GameObject[] skyBackscreen;
		public GameObject[] skyObjects;
		public GameObject[] skyMovingObjects;
		public BackMove[] bgMoving;

		[HideInInspector] public GameObject nowBackscreen;
		[HideInInspector] public GameObject nowSkyObject;
		[HideInInspector] public GameObject nowMoving;

		public Color getGroundColor()
		{
				return nowGroundColor;
		}

		void Awake () 
		{
			// A second copy brought in by a later scene is destroyed here, so the first
			// BackManager found survives and keeps its state.
			if (this != SingletonMonoBehaviour<BackManager>.Instance)
			{
				Destroy(this.gameObject);
			}
			else
			{
				DontDestroyOnLoad(this.gameObject);
			}
		}

		// Use this for initialization
		void Start () 
		{
			this.ResetThis();
		}
		
		// Update is called once per frame
		void Update () 
		{
			// In debug mode the style is applied again every frame, so a change to nowStyle made
			// in the Inspector shows at once.
			if(this.isDebug)this.ActivateStyle();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void ResetThis()
		{
			this.SetRandomStyle();
		}
		
		/// <summary>
		/// ランダムでスタイル選択
		/// </summary>
		public void SetRandomStyle()
		{
			// The integer form of Random.Range leaves out the upper bound, so this gives 0 (Night)
			// or 1 (Noon) with equal chance.
			this.SetStyle( (eStyle)Random.Range( 0 , 2 ) );
		}
		
		/// <summary>
		/// パラメタでスタイル選択
		/// </summary>
		/// <param name="newStyle">New style.</param>
		public void SetStyle( eStyle newStyle )
		{
			nowStyle = newStyle;

			this.ActivateStyle();
		}

		/// <summary>
		/// 背景移動を初期化
		/// </summary>
		public void SetFirstPos()
		{
			for(int i=0;i<bgMoving.Length;i++)
			{
				bgMoving[i].FirstPos();
			}
		}

		/// <summary>
		/// 背景移動をスタート
		/// </summary>
		public void SetMoveFwd()
		{
			for(int i=0;i<bgMoving.Length;i++)
			{
				bgMoving[i].SetMoveFwd();
			}
		}

		/// <summary>
		/// 背景移動を巻き戻す
		/// </summary>
		public void SetMoveBack()
		{
			for(int i=0;i<bgMoving.Length;i++)
			{
				bgMoving[i].SetMoveBack();
			}
		}

		/// <summary>
		/// 背景を停止
		/// </summary>
		public void SetWait()
		{
			for(int i=0;i<bgMoving.Length;i++)
			{
				bgMoving[i].SetWait();
			}
		}

		/// <summary>
		/// スタイルからオブジェクト類をアクティベート
		/// </summary>
		private void ActivateStyle()
		{
			// 色
			if(nowStyle == eStyle.Noon)
			{
				// The colours are copied one by one into nowColors' own array rather than sharing
				// the preset's array.
				nowColors.SetColors( colorsNoon.colors );
				nowGroundColor = colorsNoon.groundColor;
			}
			else
			{
				nowColors.SetColors( colorsNight.colors );
				nowGroundColor = colorsNight.groundColor;
			}

			// 色
			for(int i=0;i<bgMoving.Length;i++)
			{
				// Layer i takes colour slot i. nowColors holds six slots, so bgMoving must not
				// have more than six entries.
				bgMoving[i].SetColors( nowColors.colors[i] );
			}

			// オブジェクト非表示			
			for(int i=0;i<this.skyBackscreen.Length;i++)
			{
				// Every object of both styles is hidden first, and then only the one for nowStyle
				// is shown.
				this.skyBackscreen[i].SetActive(false);
			}
			
			for(int i=0;i<this.skyObjects.Length;i++)
			{
				this.skyObjects[i].SetActive(false);
			}
			
			for(int i=0;i<this.skyMovingObjects.Length;i++)
			{
				this.skyMovingObjects[i].SetActive(false);
			}
			
			nowMoving = this.skyMovingObjects[ (int)this.nowStyle ];
			nowMoving.SetActive(true);
			
			nowSkyObject  = this.skyObjects[ (int)this.nowStyle ];
			nowSkyObject.SetActive(true);
			
			nowBackscreen = this.skyBackscreen[ (int)this.nowStyle ];
			nowBackscreen.SetActive(true);
		}

		[System.Serializable]
		public class BGColors
		{
			public Color[] colors;
			public Color groundColor;

			public BGColors()
			{
				colors = new Color [6];
			}

			public BGColors(BGColors copy)
			{
				colors = copy.colors;
			}

			public void SetColors( Color[] newColors )
			{
				for(int i=0;i<colors.Length;i++)
				{
					colors[i] = newColors[i];
				}
			}
		}
	}
}
