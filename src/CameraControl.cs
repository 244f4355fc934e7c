/*
 * Drives the camera from LateUpdate in one of three phases. Until GUISettingss.isPlayStarted is
 * set, it pans with keys inside x and y limits that widen with z, using slopes set in Start, and
 * it does nothing while no skybox is set. Once play starts, it finds the moto object and glides
 * toward a point behind it until GUISettingss.isCameraReady is set, saving that pose in tempCamPos
 * and tempCamRot. Following then rebuilds the pose each frame from tempCamPos, with eased offsets,
 * zoom, a side-to-behind blend and a swing around a look-ahead target.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour
{
	private Vector3 direction;
	private bool isStarting;
	private GameObject moto;
	private float extrax;
	private float extray;
	private float extraz;
	private Vector3 myStartingPos;
	private Vector3 myOriginalPos;
	private Vector3 initialDirection;
	private float mX;
	private float mY;
	private float bX;
	private float bY;
	private float limX;
	private float limY;
	private float smoothvel;
	private GameObject tempGobject;
	private Transform myTransform;
	private Vector3 targetPos;
	private Vector3 tempCamPos;
	private Quaternion tempCamRot;
	private float myZLim = -200; // LIMITE DE CAMARA FICTICIO
	private float swingAngle;
	private float behindCam;
	private float sideCam = 1;
	private float fastCam;

	public virtual void Start()
	{
		AudioListener.volume = 1;
		
		myTransform = transform;
		myStartingPos = myTransform.position;
		tempGobject = new GameObject();
		
		// Pan limits follow limX = z*mX + bX. With a non-positive maxCamPosZ this is 0 at z =
		// maxCamPosZ and limCamPosX at z = minCamPosZ. For example, limCamPosX 300, maxCamPosZ
		// -1000 and minCamPosZ -100 give mX = 1/3 and bX = 333.3, so limX runs from 0 to 300.
		mX = GUISettingss.limCamPosX / (GUISettingss.minCamPosZ - GUISettingss.maxCamPosZ);
		mY = GUISettingss.limCamPosY / (GUISettingss.minCamPosZ - GUISettingss.maxCamPosZ);
		bX = mX * Mathf.Abs(GUISettingss.maxCamPosZ);
		bY = mY * Mathf.Abs(GUISettingss.maxCamPosZ);
		
		smoothvel = 0;
		behindCam = 0;
		sideCam = 1;
		fastCam = 0;
	}
	
	public virtual void LateUpdate()
	{
		if (!GUISettingss.isPlayStarted){
			//SOLO EN ESPERA
			if (RenderSettings.skybox == null) return;
			
			limX = myTransform.position.z*mX + bX;
			limY = myTransform.position.z*mY + bY;
			
			// Direction is rebuilt each frame, so motion stops when keys are released. With both
			// keys of a pair held, the later check wins, and in ps3 mode keys count only while
			// GUIMouse.show is true.
			direction = Vector3.zero;
			if (GUISettingss.ps3)
			{
				if (GUIMouse.show)
				{
					if (Input.GetKey("left"))	direction.x = -0.5f;
					if (Input.GetKey("right"))	direction.x = 0.5f;
					if (Input.GetKey("up"))		direction.y = 0.5f;
					if (Input.GetKey("down"))	direction.y = -0.5f;
					if (Input.GetKey("a"))		direction.z = 0.5f;
					if (Input.GetKey("z"))		direction.z = -0.5f;
				}
			}
			else 
			{
				if (Input.GetKey("left"))	direction.x = -0.5f;
				if (Input.GetKey("right"))	direction.x = 0.5f;			
				if (Input.GetKey("up"))		direction.y = 0.5f;			
				if (Input.GetKey("down"))	direction.y = -0.5f;
				if (Input.GetKey("a"))		direction.z = 0.5f;
				if (Input.GetKey("z"))		direction.z = -0.5f;
			}

			myTransform.position = myTransform.position + direction * Time.deltaTime * GUISettingss.cameraSpeed;
			
			// Overshoot in x and y is eased back by 2*deltaTime of the gap per frame, so panning
			// past a limit springs back, while z is clamped hard.
			if (myTransform.position.x < -limX) myTransform.position = new Vector3(Mathf.Lerp(myTransform.position.x, -limX, 2*Time.deltaTime), myTransform.position.y, myTransform.position.z);
			if (myTransform.position.x >  limX) myTransform.position = new Vector3(Mathf.Lerp(myTransform.position.x,  limX, 2*Time.deltaTime), myTransform.position.y, myTransform.position.z);
			if (myTransform.position.y < -limY) myTransform.position = new Vector3(myTransform.position.x, Mathf.Lerp(myTransform.position.y, -limY, 2*Time.deltaTime), myTransform.position.z);
			if (myTransform.position.y >  limY) myTransform.position = new Vector3(myTransform.position.x, Mathf.Lerp(myTransform.position.y,  limY, 2*Time.deltaTime), myTransform.position.z);
			if (myTransform.position.z < GUISettingss.maxCamPosZ) myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, GUISettingss.maxCamPosZ);
			if (myTransform.position.z > GUISettingss.minCamPosZ) myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, GUISettingss.minCamPosZ);

			myTransform.rotation = Quaternion.identity;
		}
		else
		{
			if (moto == null)
			{
				moto = GameObject.Find("Moto(Clone)/Rider/CADERA");
				myOriginalPos = myTransform.position;
				initialDirection = moto.transform.position + new Vector3(0, 0, -300) - myOriginalPos;
			}
			
			//HA COMENZADO LA PARTIDA
			if (GUISettingss.isCameraReady)
			{
				fastCam = 0;
			
				if (Input.GetAxis("Camera") > 0.5f)
				{
					// At 0.2 per second, a full change of behindCam takes 5 seconds of held input.
					behindCam-= 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				if (Input.GetAxis("Camera") < -0.5f)
				{
					behindCam+= 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				behindCam = Mathf.Clamp(behindCam, 0f, 1f);
				sideCam = 1 - behindCam;
				
				if (Input.GetButton("Zoom"))
				{
					//ZOOM IN
					myZLim -= Time.deltaTime*(25 + 25*sideCam);
					// Held zoom lowers myZLim at 25 to 50 per second, down to -1000 at sideCam 1
					// or -750 at sideCam 0. Released, it rises to -200 or -150, and the field
					// starts at -200.
					if (myZLim < -(750 + 250*sideCam)) myZLim = -(750 + 250*sideCam);
				} 
				else
				{
					//ZOOM OUT
					myZLim += Time.deltaTime*(25 + 25*sideCam);
					if (myZLim > -(150 + 50*sideCam)) myZLim = -(150 + 50*sideCam);
				}
					
				// ... SE VA CORIGIENDO LENTAMENTE LA POCICION DE LA CAMARA ...
				tempCamPos.x = Mathf.Lerp(tempCamPos.x, moto.transform.position.x, (0.4f + 0.4f*behindCam)*Time.deltaTime);
				extray = moto.transform.position.y + moto.transform.rigidbody.velocity.y + 10*behindCam;
				tempCamPos.y = Mathf.Lerp(tempCamPos.y, extray, 0.3f*Time.deltaTime);
				// Z recedes with speed, but the clamp below keeps it at or under myZLim. At
				// sideCam 1 and speed 40 the target is -140, so a -200 limit holds z at -200 until
				// speed passes 100.
				extraz = -(moto.transform.rigidbody.velocity.magnitude*1)-(50 + 50*sideCam);
				tempCamPos.z = Mathf.Lerp(tempCamPos.z, extraz, 0.3f*Time.deltaTime);
				
				tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200f, 1900f);
				tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000f, myZLim);
				
				//POCICION DEL PUNTO A AL CUAL LA CAMARA HA DE MIRAR
				targetPos = moto.transform.position;
				smoothvel = Mathf.Lerp(smoothvel, moto.transform.rigidbody.velocity.x, (0.3f + 0.3f*behindCam)*Time.deltaTime);
				smoothvel = Mathf.Clamp(smoothvel, -100f, 100f);
				targetPos.x = targetPos.x + smoothvel;
				
				//... ASIGNA LA POCISION Y LA ROTACION CACULADAS A LA CÁMARA
				myTransform.position = tempCamPos;
				// Reset to the stored rotation first, so RotateAround applies swingAngle from the
				// same base each frame instead of accumulating.
				myTransform.rotation = tempCamRot;
	
				//... HACE UNA ROTACION LENTA DE LA CAMARA PARA QUE GIRE UN POCO COMO SI FUERE UN HELICOPTERO
				swingAngle = Mathf.Lerp(swingAngle, 30 * behindCam * Mathf.Sign(moto.transform.rigidbody.velocity.x+10), (0.1f+fastCam*2)*Time.deltaTime);
				// swingAngle eases toward 30*behindCam degrees, negative only when x velocity is
				// below -10, at rate 0.1, or 2.1 while fastCam is 1. RotateAround moves the camera
				// around the target, and LookAt then re-aims it.
				myTransform.RotateAround(targetPos, Vector3.up, swingAngle);
				
				// ... BUSCA COLOCAR LA CÁMARA CORRECTAMENTE PARA QUE APUNTE AL TARGET
				myTransform.LookAt(targetPos);
			}
			else
			{
				// .. TIEMPO HASTA QUE COMIENCE LA PARTIDAA
				initialDirection = moto.transform.position + new Vector3(0, 0, -300) - myTransform.position;
				myTransform.position = myTransform.position + initialDirection.normalized * Time.deltaTime * GUISettingss.cameraSpeed * 0.5f;
				if (myTransform.position.x < moto.transform.position.x) myTransform.position = new Vector3(moto.transform.position.x, myTransform.position.y, myTransform.position.z);
				if (myTransform.position.z > -300) myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, -300);
				// Readiness needs x within 50 of the rider and z at -300, which is the only value
				// at or over -300 that the cap above allows.
				if (Mathf.Abs(myTransform.position.x - moto.transform.position.x) <= 50)
					if (myTransform.position.z >= -300) GUISettingss.isCameraReady = true; 
					
				// Saving the pose on every approach frame gives following its start position and
				// base rotation, with no swing.
				tempCamPos = myTransform.position;
				tempCamRot = myTransform.rotation;
				swingAngle = 0;
			}
		}
	}
}
