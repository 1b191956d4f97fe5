/*
 * Turns swipe gestures into block merge attempts. While enabled, it listens to IT_Gesture swipes.
 * When the game is playing or in the tutorial and input is allowed, a swipe that starts on a 2D
 * object is mapped by its angle to one of four directions and passed to the flickBlock coroutine.
 * flickBlock asks the shared BlockMover for the neighbour in that direction and runs execMerge. On
 * level-up, win or open, it plays the block effects, waits for the turn-end routine and posts
 * onMergeSuccess. On a failed merge, it nudges or head-shakes and restores both blocks without
 * ending the turn.
 */
using UnityEngine;
using System.Collections;

namespace Sick {
	public class GestureManager : MonoBehaviour {

		private CommonClasses common;
		private BlockClasses bc;

		private GameObject blockManagerObj;

		private BlockMover.Dir dir;

		//--------------------------------------------------

		void Start () {
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();

			bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();

			blockManagerObj = GameObject.Find("BlockManager");

		}


		// -----

		private void OnEnable() {
			// Subscribing here and unsubscribing in OnDisable keeps swipes from reaching this
			// component while it is disabled or destroyed.
			IT_Gesture.onSwipeE += OnSwipe;
		}
		
		private void OnDisable() {
			IT_Gesture.onSwipeE -= OnSwipe;
		}

		
		// Callback invoked when the user performs a Swipe
		void OnSwipe( SwipeInfo sw ){
			
			if (!(GameService.state == GameService.STATE.PLAYING || GameService.state == GameService.STATE.TUTORIAL))
				return;

			//操作不能時はスルー
			if(!GameService.is_avalable)
				return;

			// Angles are in degrees, with right as 0 and up as 90. For example, 100 falls in
			// [45,135) and becomes UP, while 20 or 350 fall through to the final branch and become
			// RIGHT. A swipe that starts off any object leaves dir at NONE, and nothing happens.
			dir = BlockMover.Dir.NONE;
			
			// ブロックの上でスワイプしたか
			GameObject selectedObj = IT_Utility.GetHovered2DObject(sw.startPoint);

			//スワイプの角度による方向の推測 (UP or RIGHT or DOWN or LEFT)
			//右は0、上は90、左は180、下は270
			if ((sw.angle >= 45.0f) && (sw.angle < 135.0f)) {
				
				//上
				
				if(selectedObj)
					//UP
					dir = BlockMover.Dir.UP;
				
			} else if ((sw.angle >= 135.0f) && (sw.angle < 225.0f)) {
				
				//左
				
				if(selectedObj)
					//LEFT
					dir = BlockMover.Dir.LEFT;
				
			} else if ((sw.angle >= 225.0f) && (sw.angle < 315.0f)) {
				
				//下
				
				if(selectedObj)
					//DOWN
					dir = BlockMover.Dir.DOWN;
				
			} else {
				
				//右
				if(selectedObj)
					//RIGHT
					dir = BlockMover.Dir.RIGHT;
				
			}
			
			// ブロックの上で、方向が正しいなら
			if(selectedObj && dir != BlockMover.Dir.NONE ){
				// Runs as a coroutine so the merge animations and turn-end processing can span
				// several frames.
				StartCoroutine( flickBlock(selectedObj,dir) );
			}
			
			// Resetting the field is harmless to the running coroutine, which received dir by
			// value.
			dir = BlockMover.Dir.NONE;

		}
		
		/// <summary>
		/// フリック
		/// </summary>
		IEnumerator flickBlock(GameObject fromBlock, BlockMover.Dir dir)
		{

			Block fromBlockClass = fromBlock.transform.GetComponent<Block>();

			//タッチ可能でないならスルー
			if (fromBlockClass == null || !fromBlockClass.info.is_touchable) {
				// A swipe on a non-block object or on an untouchable block ends here with no
				// effect.
				yield break;
			};


			// 相手のブロックを取得
			bc.mover.FromBlock = fromBlock;
			// FromBlock is set on the shared mover first, and ToBlock is read right after
			// setToBlock. If ToBlock is empty, the flick ends without a merge.
			fromBlockClass.setToBlock(dir);

			// 無なら処理ストップ
			if (!bc.mover.ToBlock)
				yield break;

			Block blockClass = bc.mover.ToBlock.GetComponent<Block> ();
			// 話しかける先が存在する場合はマージを実行
			BlockMover.MergeResult mergeResult = bc.mover.execMerge();

			// 話しかけた結果
			switch (mergeResult) {

			// レベルアップ
			case BlockMover.MergeResult.LEVEL_UP:

				//フリックブロックはdirの方向へ移動
				fromBlockClass.touchDelete(dir);
				
				// The level-up sound is chosen from the target's level as read after touchLevelup.
				blockClass.touchLevelup(fromBlockClass);
				
				//レベルアップ音
				common.sound.levelup( blockClass.info.level );

				//ターンエンドメソッドを実行
				yield return StartCoroutine( bc.manager.turnEndMethods(fromBlockClass,dir) );
				// yield return on StartCoroutine waits for the turn-end routine, so the success
				// notification is posted only after it finishes.
				_mergeSuccessNotification();
				break;
				
				// WIN 数字が同じ or 特殊条件下で発生する可能性あり
			case BlockMover.MergeResult.WIN:
				
				//フリックブロックはdirの方向へ移動
				fromBlockClass.touchDelete(dir);
				
				blockClass.touchWin(fromBlockClass, bc.mover.FromBlock);
				
				//ターンエンドメソッドを実行
				yield return StartCoroutine( bc.manager.turnEndMethods(fromBlockClass,dir) );
				_mergeSuccessNotification();
				break;
				
				// 開ける
			case BlockMover.MergeResult.OPEN:
				
				//フリックブロックは削除
				fromBlockClass.touchDelete(dir);
				blockClass.touchOpen(fromBlockClass, bc.mover.FromBlock);
				
				//ターンエンドメソッドを実行
				yield return StartCoroutine( bc.manager.turnEndMethods(fromBlockClass,dir) );
				_mergeSuccessNotification();
				break;
				
				// 条件不一致
			case BlockMover.MergeResult.CANT_MERGE:

				//フリックで動く条件に合ったら
				if( _isNeedCantMoveAnimation( fromBlockClass, blockClass ) ) {
					//移動


					//方向と逆方向に5イザリする
					yield return StartCoroutine( bc.mover.cantMergeMove( fromBlock.transform, dir ) );
					// The nudge animation completes before the sound and the failure notification.
					common.sound.cantMerge();
					_mergeFailureNotification();
				}
				//そうでないとき
				else {
					//動かず
					common.sound.cantMove();
					//首を横にふる
					bc.animator.cantMove( fromBlock );

					//赤ならアドバイスを
					if( fromBlockClass.info.type == Block.Type.RED && common.tuto.isOJT() ) {
						// During the OJT tutorial, a red block that cannot move also shows an
						// advice text.
						common.tuto.showInstantAdvice( StringManager.Instance.get("ADVICE_CANT_MOVE_RED") );
					}
				}



				//ターン経過させないので数字は戻す
				blockClass.touchClear();
				// A failed merge does not advance the turn, so the touch state of both blocks is
				// cleared.
				fromBlockClass.touchClear();
				
				break;
			}
			
			//念のため
			yield return new WaitForSeconds(0.2f);
			
		}

		//話しかけて動かないブロックの一覧
		//青以外は「動かない」を表現できない(テキストで表現する)

		//青から話しかけるブロック
		bool _isNeedCantMoveAnimation (Block from, Block to)
		{

			// Only a blue source block, or yellow onto yellow, gets the nudge animation. Every
			// other pair gets the head-shake instead.
			bool result = false;

			//青から話しかけるブロック
			if (from.info.type == Block.Type.BLUE) {
				result = true;
			}

			//黄色から話しかけるブロック (基本ないはず)
			else if (from.info.type == Block.Type.YELLOW && to.info.type == Block.Type.YELLOW) {
				result = true;
			}

			return result;
		}



		//成功気味の通知
		void _mergeSuccessNotification(){
			// Observers registered by name for onMergeSuccess receive this after a successful
			// merge's turn-end routine.
			NotificationCenter.DefaultCenter.PostNotification(this, "onMergeSuccess");
		}
		
		//失敗気味の通知
		void _mergeFailureNotification(){
			NotificationCenter.DefaultCenter.PostNotification(this, "onMergeFailure");
		}

	}	
}
