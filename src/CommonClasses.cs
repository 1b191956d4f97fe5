/*
 * A single lookup point for shared game services: other scripts find the "CommonClasses" scene
 * object and read these public fields instead of searching for each component. Awake fills every
 * field, taking GameService from the object named "GameService" and all others from components on
 * this same GameObject, so any value set on these fields in the Inspector is replaced.
 */
using UnityEngine;

public class CommonClasses : MonoBehaviour {

	public GameService game;
	public ScoreModel score;
	public RecordModel record;
	public Sick.UIManager ui;
	public Sick.GestureManager gesture;
	public Sick.SoundManager sound;
	public Sick.MusicManager music;
	public Sick.TickerManager ticker;
	public Sick.PurchaseManager purchase;
	public TutorialManager tuto;
	public DialogManager dialog;
	public Sick.BasicRowManager row;
	public Sick.Indicator indicator;
	public Sick.StoneModel stone;
	public Sick.MailService mail;
	public Sick.UnlockManager unlock;
	public Sick.MasterManager master;
	public Sick.FileController file;
	public Sick.NetworkManager network;
	public MissionManager mission;
	public AdMobManager admob;

	void Awake() {
		// GameObject.Find only sees active objects, so "GameService" must be active during this
		// Awake.
		game = GameObject.Find("GameService").GetComponent<GameService>();
		// GetComponent returns null for a component this GameObject lacks, and that field then
		// stays null.
		score = transform.GetComponent<ScoreModel>();
		record = transform.GetComponent<RecordModel>();
		ui = transform.GetComponent<Sick.UIManager>();
		ticker = transform.GetComponent<Sick.TickerManager>();
		gesture = transform.GetComponent<Sick.GestureManager>();
		sound = transform.GetComponent<Sick.SoundManager>();
		music = transform.GetComponent<Sick.MusicManager>();
		purchase = transform.GetComponent<Sick.PurchaseManager>();
		tuto = transform.GetComponent<TutorialManager>();
		dialog = transform.GetComponent<DialogManager>();
		row = transform.GetComponent<Sick.BasicRowManager>();
		indicator = transform.GetComponent<Sick.Indicator>();
		stone = transform.GetComponent<Sick.StoneModel>();
		mail = transform.GetComponent<Sick.MailService>();
		unlock = transform.GetComponent<Sick.UnlockManager>();
		master = transform.GetComponent<Sick.MasterManager>();
		file = transform.GetComponent<Sick.FileController>();
		network = transform.GetComponent<Sick.NetworkManager>();
		mission = transform.GetComponent<MissionManager>();
		admob = transform.GetComponent<AdMobManager>();
	}
}
