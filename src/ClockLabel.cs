/*
 * Shows the local time as a 12-hour clock whose colon blinks. The colon shows for about one second
 * and is replaced by a space for about one second, by counting blinkTimer down from 1 past -1.
 */
using UnityEngine;

public class ClockLabel : MonoBehaviour {

	UILabel myLabel;
	float blinkTimer = 1;
	
	void Start () {
		myLabel = gameObject.GetComponent<UILabel>();
		int hour = System.DateTime.Now.Hour;
		// 13..23 are reduced by 12 and hour 0 shows as 12.
		if(hour>12){
			hour-=12;
		}
		else if(hour==0){
			hour=12;
		}
		myLabel.text = ""+hour+":"+System.DateTime.Now.Minute;
	}
	
	void Update () {
		int hour = System.DateTime.Now.Hour;
		if(hour>12){
			hour-=12;
		}
		else if(hour==0){
			hour=12;
		}
		string timeStr = string.Empty;
		// Above 0 the colon shows. Between -1 and 0 a space shows. Below -1 the timer resets to 1
		// and the colon shows again. Minutes under 10 get a leading zero, so 9:05 alternates with
		// "9 05".
		if(blinkTimer>0){
			if(System.DateTime.Now.Minute<10){
				timeStr = ""+hour+":0"+System.DateTime.Now.Minute;		
			}
			else{
				timeStr = ""+hour+":"+System.DateTime.Now.Minute;
			}
			
		}
		
		else if(blinkTimer<-1){
			blinkTimer = 1;
			if(System.DateTime.Now.Minute<10){
				timeStr = ""+hour+":0"+System.DateTime.Now.Minute;		
			}
			else{
				timeStr = ""+hour+":"+System.DateTime.Now.Minute;
			}
		}
		else{
			if(System.DateTime.Now.Minute<10){
				timeStr = ""+hour+" 0"+System.DateTime.Now.Minute;		
			}
			else{
				timeStr = ""+hour+" "+System.DateTime.Now.Minute;
			}
		}
		blinkTimer -= Time.deltaTime;
		myLabel.text = timeStr;
	}
}
