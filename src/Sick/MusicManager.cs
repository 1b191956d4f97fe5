using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sick {
	public class MusicManager : MonoBehaviour {

		/// <summary>
		/// Loads its own music table, separate from the one MasterManager holds.
		/// </summary>
		private MusicMasterTable master = new MusicMasterTable();

		//ラストIndex
		private int id;

		//開始時インデックス
		private int START_ID = 0;

		//ゲームオーバー曲のインデックス
		private int GAMEOVER_ID = 15;

		//デフォルトの曲名
		private string DEFAULT_MUSIC_NAME = "blip_intro";

		//--------------------------------------------------

		void Awake(){ 
			master.Load();
		}
		

		//------------------------------
		//内部処理
		//------------------------------


		//再生
		private void _play(){
			// Nothing plays while BGM_ON is false, yet nextTrack still advances id.
			bool ison = SaveWrapper.getBool(KeyDefine.BGM_ON);
			if( ison ) {
				MusicMaster info = master.getData(id);
				string name = info.name;
				if( name == string.Empty || name == null ) {
					name = DEFAULT_MUSIC_NAME;
				}
				AudioManager.Instance.PlayBgm(name);
			}
		}
		


		//------------------------------
		//外部向け処理
		//------------------------------

		//初期設定
		public void init(){
			//ラストプレイ音楽のIndex 無なら開始音楽
			id = SaveWrapper.getInt(KeyDefine.LAST_MUSIC_ID, START_ID);

			// id comes from LAST_MUSIC_ID, or START_ID when nothing is saved.
			_play();
		}
		
		//ラスト音楽のセーブ
		//ゲーム破棄にも使う
		public void save(GameService.BOOT boot){
			// An INIT boot stores START_ID so the next init starts from the first track; any
			// other boot keeps the current id.
			if( boot == GameService.BOOT.INIT ) {
				//データ
				SaveWrapper.setInt(KeyDefine.LAST_MUSIC_ID, START_ID);
			}else{
				//データ
				SaveWrapper.setInt(KeyDefine.LAST_MUSIC_ID, id);
			}
		}
		
		//再生
		public void play(){
			_play ();
		}
		
		//停止(音楽のリセット)
		public void stop(){
			AudioManager.Instance.StopBgmImmediately();
		}

		//fadeout
		public void fadeout(){
			AudioManager.Instance.StopBgm();
		}

		
		//ゲームオーバー時の処理
		public void gameOver(){
			// Game over fades out instead of stopping at once.
			fadeout();
		}

		// 音量制御
		public void changeVolume( float vol = 1.0f ) {
			bool ison = SaveWrapper.getBool(KeyDefine.BGM_ON);
			if( !ison ) return;

			// Volume is left unchanged while BGM is off.
			AudioManager.Instance.CurrentAudioSource.volume = vol;
		}
		
		//次の音楽へ
		public void nextTrack(){
			id++;
			StartCoroutine( _nextTrack() );
		}

		IEnumerator _nextTrack() {
			// Stops at once, then waits half a second before the next track starts.
			stop();
			yield return new WaitForSeconds(0.5f);
			_play();
		}

	}	
}
