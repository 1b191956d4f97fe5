/*
 * Slides a notification panel from x=600 to x=132.5 into a vertical slot from TickerManager, holds
 * it about three seconds, then fades and slides it back out and destroys it. show_id is its slot
 * index, taken from showing_count in Awake. Each leaving ticker increments delete_count, and slide
 * moves a ticker's slot back by that count.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Sick{
	public class Ticker : MonoBehaviour {
		public enum STATE{
			BIGINING 	= 0,
			SHOWING			,
			SLIDING			,
			FINISING		,
		}

		private readonly float UPDATE_INTERVAL_SEC = 3.0f;
		private readonly float FROM_X = 600f;
		private readonly float TO_X   = 132.5f;

		private TickerManager	tickerManager;

		private RectTransform	rectTransform;
		private Image					bg;
		private int						show_id;
		private float					update_interval_count;
		private float					alpha_max = 0.7f;
		private float					alpha_duration = 0.5f;
		private float					appear_duration = 0.5f;

		public STATE	state;

		void Awake () {
			tickerManager	 = FindObjectOfType<TickerManager>();
			state = STATE.BIGINING;
			show_id = tickerManager.showing_count;
			rectTransform = transform.GetComponent<RectTransform>();
			rectTransform.DOAnchorPos( new Vector2( FROM_X, tickerManager.convertYPosition(show_id) ) , 0.0f);
			bg =  gameObject.GetComponent<Image>();
			// Starts fully transparent so _show can fade it in to 0.7 alpha.
			bg.DOFade( 0, 0 );
		}
		
		void Start(){
			_show();
		}
		
		void Update () {
			if(  tickerManager.showing_count == 1 ){
				show_id = 0;
			}
			update_interval_count += Time.deltaTime;
			// _destroy acts only in SHOWING, so once three seconds pass it is retried every frame
			// until a running appear or slide tween finishes.
			if( update_interval_count > UPDATE_INTERVAL_SEC ){
				_destroy();
			}
		}
		
		void _show(){
		  rectTransform.DOAnchorPos( new Vector2(TO_X,tickerManager.convertYPosition(show_id)), 
			                           appear_duration)
		  .OnComplete( ()=>{ state = STATE.SHOWING; } );
		  
		  bg.DOFade(alpha_max,alpha_duration);
		}
		
		public void slide(){
			if( state != STATE.SHOWING ){ return; }
			state = STATE.SLIDING;
			show_id -= tickerManager.delete_count;
			rectTransform.DOAnchorPosY(tickerManager.convertYPosition(show_id),0.3f)
			.OnComplete(()=>{ state = STATE.SHOWING; });
		}
		
		void _destroy(){
			if( state != STATE.SHOWING ){ return; }
			state = STATE.FINISING;
			tickerManager.delete_count ++;
			bg.DOFade( 0, 0.5f);
		  rectTransform.DOAnchorPosX(FROM_X, appear_duration)
		  .OnComplete( ()=>{ Destroy( gameObject ); });
		}


	}
}
