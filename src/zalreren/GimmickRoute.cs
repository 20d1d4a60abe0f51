/*
 * Runs a route-tracing puzzle on a rectangular grid: a random non-crossing path is generated from
 * a start cell, a snake built from head, straight, corner and tail sprites is laid along it, and
 * the player must trace it cell by cell. CreateAnswer reads grid size, start cell and length from
 * AnswerRoute and has Routing build the directions. InitPlay then lays out the grid and calls
 * SnakeSetting, which copies those grid positions. play compares each touched cell with
 * SnakePos[m_NowAnswer], flashing correct cells white and failing on an unsafe cell touched next
 * to the last correct one. isSafe, SnakePos, m_NowAnswer and m_PrevAnswer carry the progress
 * between frames.
 */
using UnityEngine;

namespace zalreren
{
	public class GimmickRoute : Gimmick {

		/// <summary>
		/// Frames come from child 0 of objParent, snake pieces from child 1 and flashes from child
		/// 2; the two arrays are sized from the child counts of 0 and 2.
		/// </summary>
		GameObject[] GridFrameArray;	// 各マス
		GameObject[] GridFlashArray;	// 各マスのフラッシュ演出
		GameObject[] SnakeArray;

		private float m_FrameSize = 0.5f;
		public int   m_StartPos;
		public int[] m_GridSize = new int[2];	//横, 縦
		public ROUTE_DIR[]    m_AnswerRoute;
		AnswerRoute ans;

		/// <summary>
		/// Cell index of each snake piece, head first; -1 marks entries past the tail when the
		/// route stopped early.
		/// </summary>
		public int[] SnakePos;
		/// <summary>
		/// Cells whose touch can never cause a failure and whose flash does not fade: the start
		/// cell and each cell once it becomes the expected one.
		/// </summary>
		bool[] isSafe;

		int m_NowAnswer;
		/// <summary>
		/// Index of the last correctly touched piece; wrong touches are judged by adjacency to its
		/// cell.
		/// </summary>
		int m_PrevAnswer;	//一個前まで合ってることにする
		int m_GridNum;

		Color m_Color_Invisible ;

		bool m_isNG;
		private Vector3 PositionBase;

		Color m_BodyColor;
		Color m_SnakeDarkColor;

		float m_ColorCurveTimer;
		bool m_isFirstTouch;

		// 石の音
		string stoneSE = "foley_movement_stone_my_b_01";

		protected override void Start ()
		{
			base.Start ();

			gimmickKind = eGimmick.Route;
			objParent = GameObject.Find( "GimmickObject/Route" );

			// グリッドの要素数
			GridFrameArray = new GameObject[ objParent.transform.GetChild( 0 ).childCount ];
			GridFlashArray = new GameObject[ objParent.transform.GetChild( 2 ).childCount ];

			ans = GetComponent<AnswerRoute>();

			// CreateAnswer must come first, because InitPlay reads m_GridNum, m_AnswerRoute,
			// SnakeArray and isSafe.
			CreateAnswer();
			InitPlay();
		}

		protected override void CreateAnswer ()
		{
			// レベルに応じて変える
			if( mode == PLAY_MODE.ENDLESS ) {
				// Endless mode uses a fixed level range, other modes the range held by
				// ChallengeManager.
				ans.SetLevel( eLevel.Level0, eLevel.Level4 );
			}
			else {
				ans.SetLevel( ChallengeManager.Instance.levelMin, ChallengeManager.Instance.levelMax );
			}

			m_GridSize[0] = (int)ans.answer.gridSize.x;
		    m_GridSize[1] = (int)ans.answer.gridSize.y;
			m_GridNum = m_GridSize[0] * m_GridSize[1];
			m_StartPos = ans.answer.startPos;



		    m_Color_Invisible = Color.white;
		    m_Color_Invisible.a = 0.0f;

			m_SnakeDarkColor = new Color();
			m_SnakeDarkColor.r = m_SnakeDarkColor.g = m_SnakeDarkColor.b = 0.0f;
			m_SnakeDarkColor.a = 0.4f;

			Routing();

			// One piece per route direction plus the head, so N directions give N + 1 pieces.
			SnakeArray = new GameObject[ m_AnswerRoute.Length + 1 ];
			SnakePos   = new int[ SnakeArray.Length ];
			isSafe = new bool[ m_GridNum ];

		    for( int i = 0; i < SnakePos.Length; i++ ) {
				// The -1 sentinel lets play find the tail when SnakeSetting fills fewer entries.
				SnakePos[ i ] = -1;
			}

			m_NowAnswer = 0;
		}

		public override void InitPlay ()
		{
			// 石の音を初期化
			stoneSE = GetRandomStoneSE();

			m_isFirstTouch = false;
			m_ColorCurveTimer = 0;

			PositionBase = new Vector3( 0.0f, -0.1f, -1.0f ) ;
			var vFirstPos = Vector3.zero;
			var vPos = Vector3.zero;

		   	// Centres the grid: for a 3 x 3 grid with size 0.5 the first cell is at (-0.5, 0.5),
		   	// and cell 5 gets x -0.5 + 2 * 0.5 = 0.5 and y 0.5 - 1 * 0.5 = 0, before PositionBase
		   	// is added.
		   	vFirstPos.x = -( ( m_GridSize[0] - 1 ) / 2.0f )*m_FrameSize;
		    vFirstPos.y =  ( m_GridSize[1] - 1 ) / 2.0f*m_FrameSize;
		    m_isNG = false;

		    for( int i = 0; i < m_GridNum; i++ ) {
		        GridFrameArray[i]  = objParent.transform.GetChild(0).GetChild(i).gameObject;
		        GridFlashArray[i]  = objParent.transform.GetChild(2).GetChild(i).gameObject;

		        vPos = vFirstPos;
		        if( i != 0 ) {
		            vPos.x += ( i % m_GridSize[0] ) * m_FrameSize;
		            vPos.y -= ( i / m_GridSize[0] ) * m_FrameSize;
		        }
				vPos = vPos + PositionBase;
		        GridFrameArray[i].transform.position = vPos;
		        // The flash sits 0.1 lower in z than its frame and starts invisible.
		        GridFlashArray[i].transform.position = vPos + new Vector3( 0, 0, -0.1f );
                GridFlashArray[i].GetComponent<SpriteRenderer>().color = m_Color_Invisible;
		    }

		   
			m_BodyColor= Color.white;
		    // Must follow the grid loop, since pieces copy grid frame positions.
		    SnakeSetting();

		    m_NowAnswer = 0;
		    m_PrevAnswer = 0;

			timer = 0;
			isActive = true;
			state = eGimmickState.Wait;

			Color transparent;
			transparent = new Color();
			transparent.a = 0f;
		    // Body pieces start fully transparent; only the head at index 0 stays visible. Null
		    // entries are pieces past a route that stopped early.
		    for( int i = 1; i < m_AnswerRoute.Length + 1; i++ ) {
		        if( !SnakeArray[ i ] ) {
		            continue;
		        }
				SnakeArray[ i ].GetComponent<SpriteRenderer>().color = transparent;
		    }

			for(int i=0; i<m_GridNum; i++) {
				isSafe[ i ] = false;
			}
		}

		public override void InitOver() {
			base.InitOver();
		    // Parks every cell and piece at y 5 and restores white colours.
		    Vector3 vPosStow  = new Vector3( 0.0f, 5.0f, 0.0f );

		    for( int i = 0; i < m_GridNum; i++ ) {
		        GridFrameArray[ i ].GetComponent<SpriteRenderer>().color = Color.white;

		        GridFrameArray[ i ].transform.position = vPosStow;
		        GridFlashArray[ i ].transform.position = vPosStow;
		    }

		    for( int i = 0; i <= m_AnswerRoute.Length; i++ ) {
		        if( !SnakeArray[ i ] ) {
		            continue;
		        }
		        SnakeArray[ i ].GetComponent<SpriteRenderer>().color = Color.white;
		        SnakeArray[ i ].transform.position = vPosStow;
		    }

			isActive = false;
			state = eGimmickState.Wait;
		}

		protected override void demo ()
		{
			base.demo();

			// Play starts as soon as timer is not negative.
			if( timer >= 0.0f ) {
				timer = 0.0f;

				overDemo();
				playTime.StartTime();
				state = eGimmickState.Play;
			}

		}

		protected override void play ()
		{
			base.play();



			if(isTimeUpNow){
				return;
			}


			Color col;
		    for( int i = 0; i < m_GridNum; i++ ) {
				if( !isSafe[ i ] ) {
			        // Flashes on unsafe cells lose half their alpha per second, so a red failure
			        // flash fades from full over two seconds while white flashes on safe cells
			        // stay.
			        col = GridFlashArray[i].GetComponent<SpriteRenderer>().color;	//fadeOut
			        if( col.a > 0.0f ) {
			            col.a -= Time.deltaTime / 2.0f;
			        }
			        GridFlashArray[i].GetComponent<SpriteRenderer>().color = col;
				}
		    }

			// The start cell counts as safe every frame.
			isSafe[ m_StartPos ] = true;

		    // Lifting the finger clears the failure lock, and cells are only judged during a
		    // stroke that began with a TouchDown.
		    if( InputManager.Instance.TouchUp ) {
				m_isFirstTouch = false;
		        m_isNG = false;
		    }

			if( InputManager.Instance.TouchDown ) {
				m_isFirstTouch = true;
			}

			// デモプレイ時の点滅
			if( isDemoPlay ) {
				var _col = Color.white;
				_col.a = 0.4f;
				// Wave along the body: piece i has phase timer - 0.6 * i and brightness sin(phase)
				// + 0.3 once the phase passes -1. At timer 1.2 piece 1 has phase 0.6 and
				// brightness about 0.86. _col lives across iterations, so a piece below the
				// threshold reuses the colour last set.
				m_ColorCurveTimer += Time.deltaTime*6.0f;

				for( int i = 1; i < m_AnswerRoute.Length + 1; i++ ) {
					if( !SnakeArray[ i ] ) {
						continue;
					}
					if( m_ColorCurveTimer - i*0.6f > -1.0f ) {
						_col.r = _col.g = _col.b = Mathf.Sin( m_ColorCurveTimer - i*0.6f ) + 0.3f;
					}
					SnakeArray[ i ].GetComponent<SpriteRenderer>().color = _col;
				}
			}
			if( !m_isFirstTouch ) {
				return;
			}

			// スタート地点のタッチは不要だが、
			if( InputManager.Instance.TouchDown && InputManager.Instance.touchObject == GridFrameArray[ m_StartPos ] ) {
				Debug.Log( "Head" );
			}
			// 過去の記録] &&が優先順位高いので軽い方にしておく

		    if( !m_isNG && InputManager.Instance.touchObject == GridFrameArray[ SnakePos[ m_NowAnswer ] ] ) {
				Sound.SE.playSE(stoneSE);
				GridFlashArray[ SnakePos[ m_NowAnswer ] ].GetComponent<SpriteRenderer>().color = Color.white;

				//終端
		        if( SnakePos.Length -1 <= m_NowAnswer || SnakePos[ m_NowAnswer + 1 ] == -1 ) {
					timer = 0;
					state = eGimmickState.Clear;
					m_BodyColor= Color.white;
					// Alpha 0 lets ClearAnimation fade the body in.
					m_BodyColor.a = 0;
					Debug.Log( "Tail" );
				}
				//Body
				else{
					Debug.Log( "Body" );

		            // m_PrevAnswer keeps this confirmed cell for the adjacency check below; the
		            // loop skips indices that have no piece.
		            m_PrevAnswer = m_NowAnswer;
		            m_NowAnswer++;
		            while( SnakeArray.Length > m_NowAnswer && !SnakeArray[ m_NowAnswer ] ) {
		                m_NowAnswer++;
		            }
					if( SnakeArray.Length > m_NowAnswer ) {
		            	// The new expected cell becomes safe now, so once passed it can be touched
		            	// again without failing.
		            	isSafe[ SnakePos[ m_NowAnswer ] ] = true;
					}

		        }

		    }else if( !m_isNG ) {
				//間違いへの処理
				//それ以外
		        for( int i = 0; i < m_GridNum; i++ ) {
					//通るところ
		            if( InputManager.Instance.touchObject == GridFrameArray[ i ] && !isSafe[ i ] ) {
						//あってる場所じゃ無いかどっか判定
						if(i+1 != SnakePos[ m_PrevAnswer ] || SnakePos[ m_PrevAnswer ]%m_GridSize[0] == 0 ){
						 if(i-1 != SnakePos[ m_PrevAnswer ] || SnakePos[ m_PrevAnswer ]%m_GridSize[0] == m_GridSize[0]-1 ){
						  if(i+m_GridSize[0] != SnakePos[ m_PrevAnswer ] && i-m_GridSize[0] != SnakePos[ m_PrevAnswer ] ){
								break;
							  }
							 }
						}
						GridFlashArray[ i ].GetComponent<SpriteRenderer>().color = Color.red;
						Debug.Log( "NG" );

						state = eGimmickState.Failure;

						// Blocks both branches until TouchUp, so one stroke fails at most once.
						m_isNG = true;
		            }
		        }
		    }
		}


		protected override void ClearAnimation ()
		{

			if(isDemoPlay){
				isDemoPlay = false;
			}

			if(m_BodyColor.a < 1.0f){
				// Fades the body in at 2 per second, taking half a second from 0; the head is
				// excluded by starting at index 1.
				m_BodyColor.a += Time.deltaTime*2.0f;
			}else{
				m_BodyColor.a = 1.0f;
			}
				for( int i = 1; i < m_AnswerRoute.Length + 1; i++ ) {
					if( !SnakeArray[ i ] ) {
						continue;
					}
					SnakeArray[ i ].GetComponent<SpriteRenderer>().color = m_BodyColor;
				}




		}

		protected override void playDemo ()
		{

			isDemoPlay = true;
			// Restarts the wave so the demo blink begins from the head end.
			m_ColorCurveTimer = 0.0f;
	
		}

		protected override void timeUp ()
		{
			Color col = Color.white;
			col.a = 0.4f;
			// Same wave as the demo blink, advanced each frame before the base time-up handling.
			m_ColorCurveTimer += Time.deltaTime*6.0f;

			for( int i = 1; i < m_AnswerRoute.Length + 1; i++ ) {
				if( !SnakeArray[ i ] ) {
					continue;
				}
				if( m_ColorCurveTimer - i*0.6f > -1.0f ) {
					col.r = col.g = col.b = Mathf.Sin( m_ColorCurveTimer - i*0.6f ) + 0.3f;
				}
				SnakeArray[ i ].GetComponent<SpriteRenderer>().color = col;
			}
			base.timeUp();
		}

		protected override void overDemo ()
		{

		}

		/// <summary>
		/// 罫線の作成
	    /// </summary>
		void Routing()
		{
		    // Builds m_AnswerRoute as a random walk from m_StartPos that never enters a used cell;
		    // isUDLR indices 0 to 3 are tested as up, down, left and right and cast straight to
		    // ROUTE_DIR.
		    int nDirNum;
		    bool[] isUDLR = new bool[ 4 ] ;
			bool[] isFree = new bool[m_GridNum];

			// 現在位置
		    int nCursor = m_StartPos;

			int nRouteLength = ans.answer.routeLength;

			// サイズを超えている場合は、サイズにあわせる
			if( nRouteLength >m_GridNum) {
				// A route can never be longer than the cell count.
				nRouteLength = m_GridNum;
			}
			for( int i = 0; i < m_GridNum; i++ ) {
				isFree[ i ] = true;
			}
			isFree[m_StartPos] = false;

		    m_AnswerRoute = new ROUTE_DIR[nRouteLength];

			for( int i = 0; i < nRouteLength; i++ ) {
				nDirNum = 4;
		        isUDLR[ 0 ] = isUDLR[ 1 ] = isUDLR[ 2 ] = isUDLR[ 3 ] = true;

		        // The column and row checks are separate ifs, so a corner cell loses two
		        // directions.
		        if( nCursor % m_GridSize[0] == 0 ) {            	//左端
		            isUDLR[ 2 ] = false;
		            nDirNum--;
		        } else if( nCursor % m_GridSize[0] == m_GridSize[0] - 1 ) {	//右端
		            isUDLR[ 3 ] = false;
		            nDirNum--;
		        } if( nCursor / m_GridSize[0] == 0 ) {
		            isUDLR[ 0 ] = false;
		            nDirNum--;
		        } else if( nCursor / m_GridSize[0] == m_GridSize[1] - 1 ) {
		            isUDLR[ 1 ] = false;
		            nDirNum--;
		        }

		        // Then used neighbours are removed; each isUDLR guard keeps the index inside the
		        // grid.
		        if( isUDLR[ 0 ] && !isFree[ nCursor - m_GridSize[0] ]) {
		            isUDLR[ 0 ] = false;
		            nDirNum--;
		        }
		        if( isUDLR[ 1 ] && !isFree[ nCursor + m_GridSize[0] ]) {
		            isUDLR[ 1 ] = false;
		            nDirNum--;
		        }
		        if( isUDLR[ 2 ] && !isFree[ nCursor-1 ]) {
		            isUDLR[ 2 ] = false;
		            nDirNum--;
		        }
		        if( isUDLR[ 3 ] && !isFree[ nCursor+1 ]) {
		            isUDLR[ 3 ] = false;
		            nDirNum--;
		        }

		        // nRand picks the nRand-th remaining direction in index order; at the centre of a
		        // 3 x 3 grid all four are open and nRand 2 selects left.
		        int nRand = Random.Range( 0, nDirNum );

		        // When stuck, NO_ROUTE is stored and the cursor stays; since isFree no longer
		        // changes, every later step is NO_ROUTE too.
		        m_AnswerRoute[i] = ROUTE_DIR.NO_ROUTE;

				if( nDirNum > 0 ) {
			        for( int j = 0; j < 4; j++ ) {
			            if( !isUDLR[ j ] ) {
			                continue;
			            }
			            if( nRand == 0 ) {
			                m_AnswerRoute[i] = (ROUTE_DIR)j;
			                break;
			            }
			            nRand--;
			        }
				}

		        switch( (int)m_AnswerRoute[i] ) {
		            case (int)ROUTE_DIR.UP:
		                nCursor -= m_GridSize[0];
		                isFree[ nCursor ] = false;
		                break;
		            case (int)ROUTE_DIR.DOWN:
		                nCursor += m_GridSize[0];
		                isFree[ nCursor ] = false;
		                break;
		            case (int)ROUTE_DIR.LEFT:
		                nCursor -= 1;
		                isFree[ nCursor ] = false;
		                break;
		            case (int)ROUTE_DIR.RIGHT:
		                nCursor += 1;
		                isFree[ nCursor ] = false;
		                break;
					case (int)ROUTE_DIR.NO_ROUTE:
						break;
		        }
		    }
		}

		/// <summary>
		/// Lays the snake along m_AnswerRoute: head at the start cell, a straight or corner piece
		/// for each further cell, and the tail on the last cell, filling SnakeArray and SnakePos.
		/// </summary>
		void SnakeSetting()
		{
	    	Vector3 v3OffSet = new Vector3( 0.0f,0.0f,-0.1f ) ;

		    Quaternion tmpQ;
		    int i;
		    int nNext;
		    int nStraight;
		    int nCorner;

		    nStraight = nCorner = 0;
		    nNext = m_StartPos;
		    int nLoop = 0;

		    //1マス目
		    SnakeArray[ 0 ]  = objParent.transform.GetChild(1).GetChild(0).gameObject;
		    SnakeArray[ 0 ].transform.position = GridFrameArray[m_StartPos].transform.position + v3OffSet;
		    tmpQ = Quaternion.identity;

		    // The orientation comes from the first direction, written directly into quaternion
		    // components.
		    switch( ( int )m_AnswerRoute[ 0 ] ) {
		        case ( int )ROUTE_DIR.UP:
		            tmpQ.z = 1;
		            break;
		        case ( int )ROUTE_DIR.DOWN:
		            tmpQ.z = -1;
		            break;
		        case ( int )ROUTE_DIR.LEFT:
		            tmpQ.y = 180;
		            break;
		        case ( int )ROUTE_DIR.RIGHT:
		            break;
		    }

		    SnakeArray[ 0 ].transform.rotation = tmpQ;
		    SnakePos[ 0 ] = m_StartPos;

		    //2~N-1マス目
		    for( i = 1; i < m_AnswerRoute.Length; i++ ) {
		        // Stepping by the previous direction gives the cell of piece i.
		        switch( ( int )m_AnswerRoute[ i - 1 ] ) {
		            case ( int )ROUTE_DIR.UP:
		                nNext -= m_GridSize[ 0 ];
		                break;
		            case ( int )ROUTE_DIR.DOWN:
		                nNext += m_GridSize[ 0 ];
		                break;
		            case ( int )ROUTE_DIR.LEFT:
		                nNext--;
		                break;
		            case ( int )ROUTE_DIR.RIGHT:
		                nNext++;
		                break;
		            case ( int )ROUTE_DIR.NO_ROUTE:
		                break;
		        }

		        // Stops at the first NO_ROUTE; nLoop keeps i so the tail code can step back.
		        if( m_AnswerRoute[ i ] == ROUTE_DIR.NO_ROUTE ) {
		            nLoop = i;
		            break;
		        }

		        // A repeated direction takes a straight piece, a turn a corner; both pools are
		        // used in order by their counters, so the scene must hold enough children.
		        if( m_AnswerRoute[ i - 1 ] == m_AnswerRoute[ i ] ) {
		            //直線用
		            SnakeArray[ i ] = objParent.transform.GetChild(1).GetChild(2).GetChild(nStraight).gameObject;
		            nStraight++;
		            switch( ( int )m_AnswerRoute[ i ] ) {
		                case ( int )ROUTE_DIR.UP:
		                case ( int )ROUTE_DIR.DOWN:
		                    tmpQ.z = 1;
		                    break;
		                case ( int )ROUTE_DIR.LEFT:
		                case ( int )ROUTE_DIR.RIGHT:
		                    tmpQ.z = 0;
		                    break;
		            }
		        } else {
		            //コーナー用
		            SnakeArray[ i ] = objParent.transform.GetChild(1).GetChild(3).GetChild(nCorner).gameObject;
		            nCorner++;

		            tmpQ = Quaternion.identity;

		            if( m_AnswerRoute[ i ] == ROUTE_DIR.UP || m_AnswerRoute[ i - 1 ] == ROUTE_DIR.DOWN ) {
		                tmpQ.z--;
		                if( m_AnswerRoute[ i ] == ROUTE_DIR.RIGHT || m_AnswerRoute[ i - 1 ] == ROUTE_DIR.LEFT ) {
		                    tmpQ.z = -90;
		                }

		            } else if( m_AnswerRoute[ i ] != ROUTE_DIR.LEFT && m_AnswerRoute[ i - 1 ] != ROUTE_DIR.RIGHT ) {
		                tmpQ.z = 1;
		            }

		        }
		        //ポジションセット
		        SnakePos[ i ] = nNext;

		        SnakeArray[ i ].transform.position = GridFrameArray[ nNext ].transform.position + v3OffSet;
		        SnakeArray[ i ].transform.rotation = tmpQ;

		        nLoop = i;
		    }
		    //Snake == N

		    int j = nLoop;
		    // After a full route the tail goes one step past the last direction, at index Length.
		    // After a stop, nNext already holds the next cell and j drops so the tail takes index
		    // nLoop. For [R, R, NO_ROUTE] from s: straight at s + 1, tail at index 2 on s + 2.
		    switch( ( int )m_AnswerRoute[ j ] ) {
		        case ( int )ROUTE_DIR.UP:
		            nNext -= m_GridSize[ 0 ];
		            break;
		        case ( int )ROUTE_DIR.DOWN:
		            nNext += m_GridSize[ 0 ];
		            break;

		        case ( int )ROUTE_DIR.LEFT:
		            nNext--;
		            break;
		        case ( int )ROUTE_DIR.RIGHT:
		            nNext++;
		            break;
		        case ( int )ROUTE_DIR.NO_ROUTE:
		            j--;
		            break;
		    }
		    SnakePos[ j + 1 ] = nNext;
		    SnakeArray[ j + 1 ]  = objParent.transform.GetChild(1).GetChild(1).gameObject;

		    SnakeArray[ j + 1 ].transform.position = GridFrameArray[ nNext ].transform.position + v3OffSet;
		    tmpQ = Quaternion.identity;
		    // The tail faces the last real direction.
		    ROUTE_DIR tmpRoute = m_AnswerRoute[ j ];
		    if( tmpRoute == ROUTE_DIR.NO_ROUTE ) {
		        tmpRoute = m_AnswerRoute[ j - 1 ];
		    }
		    switch( ( int )tmpRoute ) {
		        case ( int )ROUTE_DIR.UP:
		            tmpQ.z = 1;
		            break;
		        case ( int )ROUTE_DIR.DOWN:
		            tmpQ.z = -1;
		            break;
		        case ( int )ROUTE_DIR.LEFT:
		            tmpQ.y = 180;
		            break;
		        case ( int )ROUTE_DIR.RIGHT:
		            break;
		        case ( int )ROUTE_DIR.NO_ROUTE:
		            break;
		    }
		    SnakeArray[ j + 1 ].transform.rotation = tmpQ;

		}
	}
}
