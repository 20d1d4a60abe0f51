/*
 * Draws the player name as an IMGUI button and edits it with the touch keyboard. Start scales the
 * font size and position by the main camera's displayRatio and offset, and builds the style from
 * skin.textField. OnGUI draws only while draw is set through ON and OFF. When editable, a press
 * opens the keyboard. When the keyboard closes, its text is cut to ASCII letters, capitalised,
 * shortened to maxNameLength and replaced by defaultName if empty.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace zalreren
{
	public class NameBox : MonoBehaviour
	{
		/// <summary>
		/// GameData also falls back to this name when no name is saved.
		/// </summary>
		public const string defaultName = "zakera"; ///< デフォルトの名前
		public GUIStyle style; ///< スタイル
		public GUISkin	skin; ///< スキン
		public Font font; ///< 使用するフォント
		public Color fontColor = Color.white; ///< フォントの色
		
		public int maxNameLength = 8; ///< 名前の最大数
		
		private int rectWidth; ///< 矩形の幅
		public int fontSize = 40; ///< フォントのサイズ
		
		[SerializeField]
		private bool draw = false; ///< 描画するかのフラグ
		
		private string dispName = defaultName; ///< 表示する名前
		
		public Vector2 position = Vector2.zero; ///< 座標
		private float dispRatio; ///< 画面比率

		private float dispRatioOffset; ///< 位置調整用オフセット

		public bool editable = true; ///< 編集できるか

		private TouchScreenKeyboard keyboard = null; ///< キーボード

		[SerializeField]
		private Vector2	nameBoxScale;	///< 名前スケール


		/**
		 * @brief	初期化関数
		 */
		void Start()
		{
			MainCameraControl mainCamera = GameObject.Find("Main Camera").GetComponent<MainCameraControl>();
			dispRatio = mainCamera.displayRatio;
			dispRatioOffset = mainCamera.displayRatioOffset;
						
			// フォントサイズ設定
			fontSize = (int)(fontSize * dispRatio);
			if( skin != null )
			{
				skin.textField.fontSize = fontSize;
			}

			position.x *= dispRatio;
			// Example: displayRatio 1.5, offset 10 and position (100, 200) become (150, 310), and
			// fontSize 40 becomes 60.
			position.y = position.y * dispRatio + dispRatioOffset;
			
			// 矩形の幅はフォントごとに調整する必要がある。
			rectWidth = 8 * (int)(fontSize*0.75f);

			// スタイル
			style = new GUIStyle();
			// GUIStyle is a class, so this shares skin.textField itself; the size and font set
			// next also change the skin's text field style. skin must be assigned.
			style = skin.textField;
			style.fontSize = fontSize;
			style.font = font;
		}

		/**
		 * @brief	更新処理
		 */
		void Update()
		{

		}

		/**
		 * @brief	表示処理
		 */
		void OnGUI()
		{
			if (draw == false)
			{
				return;
			}
			
			// The rect is centred on position, with width rectWidth and height fontSize, each
			// scaled by nameBoxScale. With fontSize 60, rectWidth is 8*45 = 360, so the left edge
			// sits 180*nameBoxScale.x left of position.x.
			Rect rect = new Rect(position.x - (rectWidth/2) * nameBoxScale.x, position.y -(fontSize/2) * nameBoxScale.y, 
			                     rectWidth * nameBoxScale.x, fontSize * nameBoxScale.y);
			if (editable == true)
			{
				if (GUI.Button(rect, dispName, style))
				{
					// The null check stops a second press from opening another keyboard while one
					// is open.
					if( keyboard == null ) {
						keyboard = TouchScreenKeyboard.Open( dispName, TouchScreenKeyboardType.ASCIICapable, false, false, false );	
					}
				}

				if( keyboard != null ) {
					// The text is taken when the keyboard is done, inactive or cancelled, so even
					// a cancel keeps whatever was typed.
					if( keyboard.done || !keyboard.active || keyboard.wasCanceled ) {
						dispName = keyboard.text;
						keyboard = null;

						// アルファベット以外の文字の除去
						dispName = Regex.Replace( dispName, "[^a-zA-Z]", string.Empty );
						// 最初のアルファベットを大文字に
						dispName = ChangeCapitalToSmall(dispName);
						// The steps run in order: filter, capitalise, truncate, then default. "
						// jo-hn99smithson" becomes "johnsmithson", then "Johnsmithson", then
						// "Johnsmit" at the default maxNameLength of 8.
						if( dispName.Length > maxNameLength ) {
							dispName = dispName.Substring( 0, maxNameLength );
						}
						// Input with no letters at all, such as "123", is empty after filtering
						// and falls back to defaultName.
						if( dispName.Length <= 0 ) {
							dispName = defaultName;
						}
					}
				}
			}
			else
			{
				// When not editable, the same button is drawn but its press result is ignored.
				GUI.Button(rect, dispName, style);
			}
		}

		/**
		 * @brief	承認処理
		 */
		public bool CheckName()
		{
			bool oK = true;
			
			char[] chText = dispName.ToCharArray();
			
			// Returns true for an empty name too; any character outside A–Z and a–z makes it
			// false. Names from the keyboard path always pass, but SetName accepts any text.
			for (int i = 0; i < chText.Length; ++i)
			{
				if ((chText[i] >= 'A' && chText[i] <= 'Z') || 
					(chText[i] >= 'a' && chText[i] <= 'z'))
				{
					continue;
				}
				oK = false;
			}
			
			return oK;
		}

		/**
		 * @brief	最初のアルファベットだけ大文字にして、残りは小文字にする
		 */
		public string ChangeCapitalToSmall( string name ) {
			// Example: "mARIO" becomes "Mario"; an empty string returns empty.
			string newName = string.Empty;
			if( name.Length > 0 ) {
				newName += char.ToUpper(name[0]);
			}
			if( name.Length > 1 ) {
				newName += name.Substring(1).ToLower();
			}
			return newName;
		}

		/**
		 * @brief	名前のセッター
		 */
		public void SetName(string name)
		{
			dispName = name;
		}
		
		/**
		 * @brief	名前のゲッター
		 */
		public string GetName()
		{
			return dispName;
		}
		
		/**
		 * @brief	描画用のフラグをオンにする
		 */
		public void ON()
		{
			draw = true;
		}
		
		/**
		 * @brief	描画用のフラグをオフにする
		 */
		public void OFF()
		{
			draw = false;
		}
		
	}
}
