/*
 * Drives a race camera that follows one or two riders, smoothing its position toward targets built
 * from rider positions and velocities each frame. LateUpdate picks a phase from shared static
 * flags: replay, pre-start, a waiting approach that flies the camera in behind its rider until a
 * ready flag is set, and active play. Active play runs a split view for two players (mode 1, which
 * merges into one shared view when riders are close), a per-rider view (mode 2), or a
 * single-player view whose angle and zoom follow input. Player two's view and its audio-listener
 * handling live in the instance whose object is not tagged MainCamera. Update keeps the camera
 * from passing a minimum z and sets listener volume and the second view's visibility.
 */
using UnityEngine;

[System.Serializable]
public class GameCamera : MonoBehaviour {

	public float rotSmooth;
	public float transitionDistance;
	public RenderTexture rendTexture;
	public GameObject audioListen;
	
	/// <summary>
	/// Rider transform, looked up by path once play starts; it stands in for the position whenever
	/// the collider object is null.
	/// </summary>
	private GameObject moto;
	/// <summary>
	/// Collider object of rider one; its position is preferred over the rider transform while it
	/// exists.
	/// </summary>
	private GameObject motoColl;
	private Vector3 motopos;
	
	private GameObject moto2;
	private GameObject moto2Coll;
	private Vector3 moto2pos;
	
	private float extrax;
	private float extray;
	private float extraz;
	
	/// <summary>
	/// Camera position when rider one was first found, the start point for the initial approach
	/// direction.
	/// </summary>
	private Vector3 myOriginalPos;
	private Vector3 initialDirection;
	private Transform myTransform;
	
	private float smoothvel;
	private Vector3 targetPos;
	private Vector3 tempCamPos;
	private Vector3 tempMidPoint;
	private Vector3 tempMidVel;
	private Quaternion tempCamRot;
	/// <summary>
	/// Nearest z (upper clamp) the camera may reach; in two-player play it follows the second zoom
	/// input, in single-player the first. Both start at -300.
	/// </summary>
	private float myZLim;
	private float myZLim2;
	/// <summary>
	/// Current yaw, in degrees, of the single-player camera around its look point; eased and reset
	/// to 0 while waiting.
	/// </summary>
	private float swingAngle;
	/// <summary>
	/// Blend in [0,1] between a side view (0) and a behind view (1); sideCam is always its
	/// complement.
	/// </summary>
	private float behindCam;
	private float sideCam=1;
	private float fastCam;
	private float motosDist;
	private float motosDistx;
	private float motosDisty;
	private bool secondCam;
	/// <summary>
	/// The other GameCamera in the scene; the main camera drives its pose while the split view is
	/// merged.
	/// </summary>
	private GameObject theOtherCam;
	private GameObject tempTarget;
	
	private GameObject listener;
	/// <summary>
	/// Camera x and y from the previous frame, used to move the listener by the camera's own motion
	/// when riders are far apart.
	/// </summary>
	private float prevx;
	private float prevy;
	private Vector3 targetListenPos;
	
	private Vector3 vel1;
	private Vector3 vel2;
	private Vector3 targetVel;
	
	private AudioSource myAudio;
	private float onlineTime;
		
	/// <summary>
	/// Hidden helper transform where the single-player pose is computed before the real camera
	/// eases toward it.
	/// </summary>
	private Transform myTransformTarget;
	
	public void Start() {
		myTransform = transform;
		myAudio = audio;
		listener = audioListen;
		// The main camera follows player one; the other one is the second player's view, drawn
		// into rendTexture.
		secondCam = !gameObject.CompareTag("MainCamera");
		// If more than two GameCameras exist, the last other one found wins.
		foreach (GameCamera other in FindObjectsOfType(typeof(GameCamera)))
			if (other != this) theOtherCam = other.gameObject;
		if (secondCam && rendTexture != null) camera.targetTexture = rendTexture;
		// Created at the camera's own pose so the first eased frames start with no jump.
		myTransformTarget = new GameObject(name + " Target").transform;
		myTransformTarget.position = myTransform.position;
		myTransformTarget.rotation = myTransform.rotation;
		myZLim = -300;
		myZLim2 = -300;
	}

	public void LateUpdate() {
		// During replay the camera is not moved here; only collider lookups and the second view's
		// visibility are updated, using the same 500-unit x gap as live mode 1.
		if (GUISettingss.isOnReplay)
		{
			if(motoColl==null)		
				motoColl = GameObject.Find("Moto(Clone)/Colliders");
			motopos = motoColl.transform.position;
			
			if (GUISettingss.gameMode==1)
			{
				if(moto2Coll==null)
					moto2Coll = GameObject.Find("Moto2/Colliders");
				moto2pos = moto2Coll.transform.position;
				motosDist = (motopos-moto2pos).magnitude;
				motosDistx = Mathf.Abs(motopos.x-moto2pos.x);
				
				if (motosDistx>500)
					GUINavegation.showSecondCamera = true;
				else
					GUINavegation.showSecondCamera = false;
			}
			else if (GUISettingss.gameMode==2)
			{
				if(moto2Coll==null)
					moto2Coll = GameObject.Find("Moto2/Colliders");
				moto2pos = moto2Coll.transform.position;
				GUINavegation.showSecondCamera = true;
			}
		}
		else
		{
		myAudio.volume = GUISettingss.volumeFX*0.2f;
		
	    // Before the start, player one's camera is left where it is; the skybox check only ends
	    // the frame early.
	    if (!GUISettingss.isPlayStarted && !secondCam) // is player 1 and race not started
			{	
				if(RenderSettings.skybox==null)
					return;		
			}
		else if (GUISettingss.multiplayer && !GUISettingss.isPlayStarted2 && secondCam) // is player 2 and race not started
		{	
				if(RenderSettings.skybox==null)
					return;	
			
				// Player two's camera backs away along -z at 0.75 times cameraSpeed until it
				// passes -transitionDistance, while its rotation eases to identity.
				if(myTransform.position.z >= -transitionDistance)
				{
				Vector3 pos = myTransform.position;
				pos.z = myTransform.position.z - Time.deltaTime*GUISettingss.cameraSpeed*0.75f;
				myTransform.position = pos;
				}
		
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.identity, Time.deltaTime);
				
			}
			else //is playing
			{
				//Get the players' positions
				
				if (GUISettingss.isPilotCrashed)
				{					
					motopos = moto.transform.position;
					motoColl = null;
				}
				else if (moto==null)
				{
					// If the rider does not exist yet, the whole frame is skipped and the lookup
					// retries next frame.
					moto = GameObject.Find("Moto(Clone)/Rider/CADERA");
					myOriginalPos = myTransform.position;
					
					if(moto==null)
						return;
					
					motoColl = GameObject.Find("Moto(Clone)/Colliders");
					
					motopos = motoColl.transform.position;
					
					// Target point is 300 units behind rider one on z.
					initialDirection = motopos + new Vector3(0,0,-300) - myOriginalPos;
				}
				else
				{
					if(motoColl!=null)
						motopos = motoColl.transform.position;
					else
						motopos = moto.transform.position;
				}	
				
			    if (GUISettingss.isPilot2Crashed)
				{
					if(moto2)
					{
						moto2pos = moto2.transform.position;
					}
					moto2Coll = null;
				}
				else
				{
					if (GUISettingss.multiplayer && moto2==null)
					{
						moto2=GameObject.Find("Moto2/Rider2/CADERA");
						
						if(moto2==null)
							return;
								
						moto2Coll = GameObject.Find("Moto2/Colliders");
						
						moto2pos = moto2Coll.transform.position;
						
						// With both riders present the approach aims 300 units behind their
						// midpoint.
						if(moto==null)
						initialDirection = moto2pos + new Vector3(0,0,-300) - myOriginalPos;
							else
						initialDirection = (motopos + moto2pos)*0.5f + new Vector3(0,0,-300) - myOriginalPos;
								
					}
					if(moto2!=null)
					{
							if(moto2Coll!=null)
							moto2pos = moto2Coll.transform.position;
						else
							moto2pos = moto2.transform.position;
					}
				}
				
				//Check if the camera can move up and down depending on user input
				
				if ((GUISettingss.isCameraReady && !secondCam) || (GUISettingss.isCameraReady2 && secondCam) )
				{
					// Two-player zoom: holding an input pulls the limit back at 50 units per
					// second to -1000; releasing it lets the limit drift back to -200.
					if(GUISettingss.multiplayer)
					{
						float axisRY0 = -InputManager.GetAxis("RY", 1);
						float axisRY1 = -InputManager.GetAxis("RY", 2);
						if (Input.GetAxis("Zoom 2")>0.9f || axisRY1>0.9f)
						{	
							myZLim = myZLim-Time.deltaTime*50;
							if (myZLim<-1000) myZLim = -1000;
						} else
						{						
							myZLim = myZLim+Time.deltaTime*50;
							if (myZLim>-200) myZLim = -200;
						}
						
						if (Input.GetAxis("Zoom")>0.9f || axisRY0>0.9f )
						{	
							myZLim2 = myZLim2-Time.deltaTime*50;
							if (myZLim2 < -1000) myZLim2 = -1000;
						} else
						{						
							myZLim2 = myZLim2+Time.deltaTime*50;
							if (myZLim2 > -200) myZLim2 = -200;
						}
					
					//Spied players' mode
					
					if (GUISettingss.gameMode==1)
					{
						//Calculate players' distance
						
						motosDist = (motopos-moto2pos).magnitude;
						// The x gap decides the layout; y gap only adds to the pull-back distance.
						motosDistx = Mathf.Abs(motopos.x-moto2pos.x);
						motosDisty = Mathf.Abs(motopos.y-moto2pos.y);
						
						// Without a rigidbody on the rider transform, velocity comes from Spawner
						// instead.
						if (moto.rigidbody!=null)
							vel1 = moto.transform.rigidbody.velocity;
						else
							vel1=Spawner.vel1;
						
						if (moto2.rigidbody!=null)
							vel2 = moto2.transform.rigidbody.velocity;
						else
							vel2=Spawner.vel2;
						
						// Split view: blend factor t = (motosDistx-500)*0.002 runs from 0 at a 500
						// gap to 1 at 1000, and Lerp clamps it beyond that.
						if (motosDistx>500)
						{
							GUINavegation.showSecondCamera = true;
							
							//Set focusing/stalking player
							if (secondCam)
							{
							    // The second view takes the rider further along +x; the main view
							    // takes the other one.
							    if (motopos.x>moto2pos.x)
								{
									tempTarget = moto;
									targetVel = vel1;										
								}
							    else 
								{	
									tempTarget = moto2;
									targetVel = vel2;
								}
							}
						    else
							{
							    if (motopos.x>moto2pos.x)
								{
									tempTarget = moto2;
									targetVel = vel2;
								}
							    else 
								{
									tempTarget = moto;
									targetVel = vel1;
								}
							}
							
							//Calculate new camera target position
							tempMidPoint = Vector3.Lerp((motopos+moto2pos)*0.5f, tempTarget.transform.position + new Vector3(15,0,0), (motosDistx-500)*0.002f);
												
					        tempCamPos.x = Mathf.Lerp(tempCamPos.x,tempMidPoint.x,0.4f*Time.deltaTime);
							
							tempMidVel = Vector3.Lerp((vel1+vel2)*0.5f, targetVel, (motosDistx-500)*0.002f);
							
							extray = tempMidPoint.y + tempMidVel.y*1;
							tempCamPos.y = Mathf.Lerp(tempCamPos.y,extray,0.3f*Time.deltaTime);
							
							// Distance eases from the shared-view value -(dx+dy)-100 to a
							// per-rider value of -(2*speed)-300 as t goes 0 to 1.
							extraz = Mathf.Lerp(-(motosDistx*1)-(motosDisty*1)-100 , -(tempMidVel.magnitude *2) -300, (motosDistx-500)*0.002f);
							
							tempCamPos.z = Mathf.Lerp(tempCamPos.z,extraz,0.3f*Time.deltaTime);
							
							tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
							if (secondCam)
								tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000, myZLim2);
							else
								tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000, myZLim);
							
							targetPos = tempMidPoint;
						
							
							//Use velocity to calculate look position
							smoothvel = Mathf.Lerp(smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
							smoothvel = Mathf.Clamp(smoothvel, -100,100);
							targetPos.x = targetPos.x + smoothvel*1;
							
							//Update camera
							myTransform.position = tempCamPos;
							// tempCamRot was captured at the end of the waiting phase and serves
							// as the base before LookAt.
							myTransform.rotation = tempCamRot;
							myTransform.LookAt(targetPos);
						
							if (secondCam)
							{
								// The two views yaw and orbit the look point in opposite
								// directions, up to 22 degrees at t = 1.
								myTransform.Rotate(Vector3.up*Mathf.Lerp(0,-22,(motosDistx-500)*0.002f));
								myTransform.RotateAround(targetPos,Vector3.up,Mathf.Lerp(0,22,(motosDistx-500)*0.002f));
								
								
								//Set audio listener target position
								if (motosDist>3000)
								{
									targetListenPos.x = targetListenPos.x + myTransform.position.x - prevx;
									targetListenPos.y = targetListenPos.y + myTransform.position.y - prevy;
									targetListenPos.z = myTransform.position.z;
								}
								else
								{
									targetListenPos = (motopos + moto2pos)*0.5f;
									targetListenPos.z = myTransform.position.z;
								}
							
								listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
								prevx = myTransform.position.x;
								prevy = myTransform.position.y;
							}
							else
							{
								myTransform.Rotate(Vector3.up*Mathf.Lerp(0,22,(motosDistx-500)*0.002f));
								myTransform.RotateAround(targetPos,Vector3.up,Mathf.Lerp(0,-22,(motosDistx-500)*0.002f));
							}
						}
						else
						{
							GUINavegation.showSecondCamera = false;
							
							//Calculate camera position together (middle point)
							tempMidPoint = (motopos+moto2pos)*0.5f;
							tempMidVel = (vel1 + vel2) *0.5f;
							
					        tempCamPos.x = Mathf.Lerp(tempCamPos.x,tempMidPoint.x,0.4f*Time.deltaTime);
							
							extray = tempMidPoint.y + tempMidVel.y*1;
							tempCamPos.y = Mathf.Lerp(tempCamPos.y,extray,0.3f*Time.deltaTime);
							
							// Example: dx 300 and dy 50 give a target z of -450.
							extraz = -(motosDistx*1)-(motosDisty*1) - 100;
							tempCamPos.z = Mathf.Lerp(tempCamPos.z,extraz,0.3f*Time.deltaTime);
							
							tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
							// Min takes the more distant of the two limits, e.g. -200 and -600
							// give -600, so the shared view fits both players' zoom.
							tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000,Mathf.Min(myZLim,myZLim2));
							
							targetPos = tempMidPoint;
							
							//Use velocity to calculate look position
							smoothvel = Mathf.Lerp(smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
							smoothvel = Mathf.Clamp(smoothvel, -100,100);
							targetPos.x = targetPos.x + smoothvel*1;
							
							//Update camera
							myTransform.position = tempCamPos;
							myTransform.rotation = tempCamRot;
							myTransform.LookAt(targetPos);
						
							//Adjust all this only for the first camera
							if (!secondCam)
							{
								theOtherCam.transform.position = tempCamPos;
								theOtherCam.transform.rotation = tempCamRot;
								theOtherCam.transform.LookAt(targetPos);
								
								targetListenPos = tempCamPos;
								listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
							}
						}
					}
					else if (GUISettingss.gameMode==2) //Sticky camera mode
					{
						// Mode 2: each camera follows its own rider, pulled back by twice the
						// speed plus 300; e.g. speed 100 gives z -500, then clamped to [-1000,
						// limit].
						GUINavegation.showSecondCamera = true;
						motosDist = (motopos-moto2pos).magnitude;
						
						if (secondCam)
							tempTarget = moto2;
						else
							tempTarget = moto;
						
						tempMidPoint = tempTarget.transform.position;
						tempMidVel = tempTarget.rigidbody==null?
										Vector3.zero:
										tempTarget.rigidbody.velocity;
								
				        tempCamPos.x = Mathf.Lerp(tempCamPos.x,tempMidPoint.x,0.4f*Time.deltaTime);
						
						extray = tempMidPoint.y + tempMidVel.y*1;
						tempCamPos.y = Mathf.Lerp(tempCamPos.y,extray,0.3f*Time.deltaTime);
						
						extraz = -(tempMidVel.magnitude*2) - 300;
						tempCamPos.z = Mathf.Lerp(tempCamPos.z,extraz,0.3f*Time.deltaTime);
						
						tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
						// Each view takes its own player's zoom limit (myZLim2 follows player one's keys).
						tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000,secondCam ? myZLim : myZLim2);
						
						targetPos = tempMidPoint;
						
						//Use velocity to calculate look position
						smoothvel = Mathf.Lerp(smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
						smoothvel = Mathf.Clamp(smoothvel, -100,100);
						targetPos.x = targetPos.x + smoothvel*1;
						
						//Update camera
						myTransform.position = tempCamPos;
						myTransform.rotation = tempCamRot;
						myTransform.LookAt(targetPos);
						
						if (secondCam)
						{
							// The two views get opposite fixed pitch offsets of 15 degrees.
							myTransform.Rotate(Vector3.right*-15);
							
							//Set audio listener target position
							if (motosDist>3000)
							{
								targetListenPos.x = targetListenPos.x + myTransform.position.x - prevx;
								targetListenPos.y = targetListenPos.y + myTransform.position.y - prevy;
								targetListenPos.z = myTransform.position.z;
							}
							else
							{
								targetListenPos = (motopos + moto2pos)*0.5f;
								targetListenPos.z = myTransform.position.z;
							}
							listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
							prevx = myTransform.position.x;
							prevy = myTransform.position.y;
						}
						else
						{
							myTransform.Rotate(Vector3.right*15);
						}
					}
					}
					else	//Normal camera
					{
						// Single-player camera: the side input moves behindCam at 0.2 per second
						// and marks fastCam so the swing eases faster.
						float axisRY = -InputManager.GetAxis("RY", 1);
						float axisRX = InputManager.GetAxis("RX", 1);
						
						fastCam = 0;
						
						if (Input.GetAxis("Camera")>0.9f || axisRX>0.9f )
						{								
							behindCam = behindCam-0.2f*Time.deltaTime;
							fastCam = 1;
						}
						
						if (Input.GetAxis("Camera")<-0.9f || axisRX<-0.9f )
						{
							behindCam = behindCam+0.2f*Time.deltaTime;
							fastCam = 1;
						}
						
						behindCam = Mathf.Clamp(behindCam,0,1f);
						sideCam = 1-behindCam;
						
						// Zoom range depends on the angle: the far limit is -1000 from the side
						// and -750 from behind, and the near limit is -200 and -150.
						if (Input.GetAxis("Zoom")>0.9f || axisRY>0.9f)
						{	
							myZLim = myZLim-Time.deltaTime*(25+25*sideCam);
							if (myZLim<-(750+250*sideCam)) myZLim = -(750+250*sideCam);
						} else if (Input.GetAxis("Zoom")<-0.9f || axisRY<-0.9f)
						{
							myZLim = myZLim+Time.deltaTime*(25+25*sideCam);
							if (myZLim>-(150+50*sideCam)) myZLim = -(150+50*sideCam);	
						}
					
				        tempCamPos.x = Mathf.Lerp(tempCamPos.x,motopos.x,(0.4f+0.4f*behindCam)*Time.deltaTime);
						
						// From behind the camera sits 10 units higher, plus the rider's vertical
						// velocity.
						extray = motopos.y + moto.transform.rigidbody.velocity.y + (10*behindCam);
						tempCamPos.y = Mathf.Lerp(tempCamPos.y,extray,0.3f*Time.deltaTime);
						
						extraz = -(moto.transform.rigidbody.velocity.magnitude*1)-(50+50*sideCam);
						tempCamPos.z = Mathf.Lerp(tempCamPos.z,extraz,0.3f*Time.deltaTime);
						
						tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
						tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000,myZLim);
						
						targetPos = motopos;
					
						smoothvel = Mathf.Lerp(smoothvel, moto.transform.rigidbody.velocity.x, (0.3f+0.3f*behindCam)*Time.deltaTime);
						smoothvel = Mathf.Clamp(smoothvel, -100,100);
						targetPos.x = targetPos.x + smoothvel*1;
					
						myTransformTarget.position = tempCamPos;
						myTransformTarget.rotation = tempCamRot;
						
						// Swing target is 30*behindCam degrees, with sign set by x velocity plus
						// 10, so it only flips when vx is below -10; the ease rate goes from 0.1
						// to 2.1 per second while the angle input is held.
						swingAngle = Mathf.Lerp(swingAngle, 30*behindCam*Mathf.Sign(moto.transform.rigidbody.velocity.x+10), (0.1f+fastCam*2f)*Time.deltaTime);
											
						myTransformTarget.RotateAround(targetPos,Vector3.up,swingAngle);
					
						myTransformTarget.LookAt(targetPos);
					
						// The real camera eases toward the helper at about one unit of t per
						// second, smoothing position and rotation together.
						myTransform.position = Vector3.Lerp(myTransform.position, myTransformTarget.position, Time.deltaTime*1f);
						myTransform.rotation = Quaternion.Lerp(myTransform.rotation, myTransformTarget.rotation, Time.deltaTime*1f);
					}
				}
				else if (secondCam)  //is second character waiting to take position
				{
					// Approach: the camera moves toward a point 300 behind rider two at half
					// cameraSpeed, never left of the rider's x and never closer than 300 on z.
					initialDirection = moto2pos + new Vector3(0,0,-300) - myTransform.position;
					myTransform.position = myTransform.position + (initialDirection.normalized)*Time.deltaTime*GUISettingss.cameraSpeed*.5f;
													
					if (myTransform.position.x<moto2pos.x)
					{
						Vector3 pos = myTransform.position;
						pos.x = moto2pos.x;
						myTransform.position = pos;
					}
				
					if (myTransform.position.z>moto2pos.z-300)
					{
						Vector3 pos = myTransform.position;
						pos.z = moto2pos.z-300;
						myTransform.position = pos;
					}
					
					// Because z is clamped to rider z minus 300, readiness depends mainly on x
					// reaching within 70 units.
					if(Mathf.Abs(myTransform.position.x - moto2pos.x)<=70)
						if(myTransform.position.z - moto2pos.z>=-320)
						GUISettingss.isCameraReady2 = true;
					
					tempCamPos = myTransform.position;
					tempCamRot = myTransform.rotation;
				}
				else //is first character waiting to take position
				{
					// Once the online wait starts (onlineTime nonzero) the camera stops
					// approaching.
					if (onlineTime==0)
					{
						initialDirection = motopos + new Vector3(0,0,-300) - myTransform.position;
						myTransform.position = myTransform.position + (initialDirection.normalized)*Time.deltaTime*GUISettingss.cameraSpeed*.5f;
								
					
						if (myTransform.position.x<motopos.x)
						{
							Vector3 pos = myTransform.position;
							pos.x = motopos.x;
							myTransform.position = pos;
						}
						if (myTransform.position.z>motopos.z-300)
						{
							Vector3 pos = myTransform.position;
							pos.z = motopos.z-300;
							myTransform.position = pos;
						}
					}
					
					// Logged in: after 9 seconds a waiting message appears; after 120 seconds the
					// camera is marked ready, onlineTime moves 120 seconds ahead, and logout
					// starts.
					if(Mathf.Abs(myTransform.position.x - motopos.x)<=70)
						if(myTransform.position.z - motopos.z>=-320)
							if (GUIQuabetix.loggedin)
							{
								if (onlineTime==0) onlineTime = Time.time;
								if (Time.time - onlineTime>9) GUIQuabetix.errorstring = "Waiting for "+GUIQuabetix.opponent;
								if (Time.time - onlineTime>120)
								{
									GUISettingss.isCameraReady = true;
									onlineTime=Time.time+120;
									GUIQuabetix.errorstring = "Connection timeout. Disconnecting...";
									StartCoroutine(GUIQuabetix.instance.Logout());
									StartCoroutine(GUIQuabetix.instance.FadeMessage());
								}
								
								// When the opponent's object named here appears, readiness is sent
								// and the wait resets.
								GameObject opponentMoto=GameObject.Find("Moto_TRS(Clone)2");
								if(opponentMoto)
								{
									GUISettingss.isCameraReady = true;
									GUIQuabetix.instance.SendReady();
									onlineTime = 0;
									GUIQuabetix.errorstring ="";
								}
							}
							else
								GUISettingss.isCameraReady = true;
					
					// The last waiting pose seeds the smoothed position and base rotation used by
					// active play.
					tempCamPos = myTransform.position;
					tempCamRot = myTransform.rotation;

					swingAngle = 0;
					
					// The camera's own audio starts once when not playing and not paused.
					if (!audio.isPlaying && !GUINavegation.paused)
					{
						AudioListener.volume = 1;
						if (audio.enabled)
						myAudio.Play();
					}
				
				}
				
				
				// Normalize pitch to (-180,180] before clamping to ±40 degrees; e.g. 350 becomes
				// -10 after the three steps.
				float angle = myTransform.eulerAngles.x%360;
				if (angle > 180) angle -= 360;
				if (angle < 180) angle += 360;
				angle -= 360;
				
				if (angle < -40) myTransform.eulerAngles = new Vector3(-40,myTransform.eulerAngles.y,myTransform.eulerAngles.z);
				if (angle > 40) myTransform.eulerAngles = new Vector3(40,myTransform.eulerAngles.y,myTransform.eulerAngles.z);
				// Same z floor as Update, applied again after this frame's camera moves.
				if (myTransform.position.z < GUISettingss.maxCamPosZ)
				{
					Vector3 pos = myTransform.position;
					pos.z = GUISettingss.maxCamPosZ;
					myTransform.position = pos;
				}
					
			
			}
		}	
	}

	public void Update() {
		
		// z never goes below maxCamPosZ.
		if(myTransform.position.z < GUISettingss.maxCamPosZ)
		{
			Vector3 pos = myTransform.position;
			pos.z = GUISettingss.maxCamPosZ;
			myTransform.position = pos;
		}
		// The second view is drawn only when the riders are shown apart.
		if (secondCam) camera.enabled = GUINavegation.showSecondCamera;
		// Pause mutes all audio globally and unpausing restores full volume.
		if (GUINavegation.paused)
		{AudioListener.volume = 0;
		}
		else AudioListener.volume = 1;
		
		if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping) {
		}	
		
		
	}


}
