/*
 * Polls a static check flag each frame and, once it is set, decides whether play may go on.
 * Unlocked or coin-holding users continue, and anyone else is logged out and sent to the About
 * scene. When coins exist but none has been charged yet, a coroutine posts the stored key and
 * compares the returned identifier with this machine's MAC address. On a match with at least one
 * coin, it posts to a second address to spend one coin and plays a sound.
 */
using UnityEngine;
using System;
using System.Collections;

public class LockControl : MonoBehaviour {
	
		/// <summary>
		/// Start clears both flags, and checkflag latches so that Update handles a set check only
		/// once.
		/// </summary>
		public static bool check=false;
		public static bool checkflag=false;
		
		public AudioClip koin;
	
	
		// Use this for initialization
		public virtual void Start () {
			check=false;
			checkflag=false;
		}
		
		// Update is called once per frame
		public virtual void Update () {
			if (check && !checkflag){
				checkflag=true;
				// Track type 0 with a list index below 10 and no login skips the whole check, yet
				// checkflag stays set.
				if (GUISettingss.trackType==0 && GUISettingss.listIndex<10 && GUIQuabetix.loggedin==false) return;
					
				if (GUIAbout.unlocked || GUIAbout.koins>0){
					if (GUIAbout.coincharged==false && GUIAbout.koins>0){
						StartCoroutine (checkPPPRegister());
					}		
				} else {
					if (GUIQuabetix.loggedin) StartCoroutine(GUIQuabetix.instance.Logout());
					Application.LoadLevel("About");
				}	
					
			}
		}
		
		public virtual IEnumerator checkPPPRegister() {
			string theresult = null;
		 	int tempkoins=0;
			WWWForm myform = new WWWForm();
			myform.AddField("id", "null");
											myform.AddField("Key", (string)PlayIntroSound.thecode);
			
			WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
 			yield return macaddress_post; 
 			if(!String.IsNullOrEmpty(macaddress_post.error))
 			    theresult="Error"; else{
				theresult=macaddress_post.text;
				// Removing '<br' and splitting on '>' turns "x<br>AA<br>5" into x, AA and 5; field
				// 1 must equal the MAC address and field 2 is the coin count.
				if (theresult!=null && theresult!=String.Empty){ theresult=theresult.Replace("<br",String.Empty);
				  var lines = theresult.Split(">"[0]);	
				  theresult=lines[1];
				  tempkoins=int.Parse(lines[2]);
				}
			}
			
			// Retries once after two seconds only when no text came back; an error instead sets
			// "Error", which zeroes the coins below.
			if (theresult==null){
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
 			yield return macaddress_post; 
 			if(!String.IsNullOrEmpty(macaddress_post.error))
 			    theresult="Error"; else{
				theresult=macaddress_post.text;
				if (theresult!=null && theresult!=String.Empty){ theresult=theresult.Replace("<br",String.Empty);
				  var lines = theresult.Split(">"[0]);	
				  theresult=lines[1];
				  tempkoins=int.Parse(lines[2]);
				}
			}
			
		}
						
			if (theresult=="Error") {
				GUIAbout.koins=0; 
			} 
			string themacaddress=GUIAbout.getMacAddress();
			
			if (theresult==themacaddress){
			
				if (tempkoins<1){
					GUIAbout.koins=0; 
				} else {
					myform = new WWWForm();
					myform.AddField("id", "null");
											myform.AddField("Key", (string)PlayIntroSound.thecode);
					
					macaddress_post = new WWW(GUIAbout.theppaddress, myform);
		 			yield return macaddress_post; 
		 			if (String.IsNullOrEmpty(macaddress_post.error)){		 			
						// Only a successful second post spends a coin, e.g. 5 becomes 4, and
						// coincharged stops Update from charging again.
						GUIAbout.koins=tempkoins-1;
						GUIAbout.coincharged=true;	
						audio.clip=koin;
                        audio.volume=GUISettingss.volumeFX;
                        audio.Play();						
					}
					
				}	
				
				
			}				
			
		}	
}
