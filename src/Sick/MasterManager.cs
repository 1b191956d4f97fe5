/*
 * Holds one instance of each master data table and loads all six in Awake. Scene components that
 * read them from Start onward therefore see loaded data.
 */
using UnityEngine;

namespace Sick {
	public class MasterManager : MonoBehaviour {
		public BasicRowMasterTable row = new BasicRowMasterTable();
		public PanelMasterTable panel = new PanelMasterTable();
		public TutorialMasterTable tutorial = new TutorialMasterTable();
		public MusicMasterTable music = new MusicMasterTable();

		public LevelMasterTable level = new LevelMasterTable();

		public MissionMasterTable mission = new MissionMasterTable();


		//--------------------------------------------------

		void Awake(){
			
			row.Load();
			
			panel.Load();
			
			tutorial.Load();
			
			music.Load();

			level.Load();

			mission.Load();
		}
	}	
}
