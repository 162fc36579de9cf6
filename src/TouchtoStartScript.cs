/*
 * Shows this GUITexture only while the car's startinglock is non-zero, which a Began press on a
 * pedal button clears. Start builds a virtual-to-screen scale matrix and resizes the inset.
 * ScaleImage separately fits the texture into an eighth of the screen near the top-left corner.
 */
using UnityEngine;

[System.Serializable]
public class TouchtoStartScript : MonoBehaviour{
	
	public float xpos;
	public int scaledWidth;
	public int scaledHeight;
	public float imageRatio;
	public int originalWidth;
	public int originalHeight;
	public float screenRatio;
	
	private float virtualWidth = 1107;
	private float virtualHeight = 600;
	
    private Matrix4x4 guiMatrix;
  
    public GameObject car;
    
  	void Start () {
	    Vector3 scaleVector = new Vector3(Screen.width / virtualWidth, Screen.height / virtualHeight, 1);
	    // Scale matrix from 1107x600 virtual coordinates to the screen.
	    guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scaleVector);
	    ResizeGUITexture (Screen.width/virtualWidth, Screen.width/virtualWidth);
  	}
  
  	void OnGUI() {
	}
	
	void Update(){
		if(car.GetComponent<CarControleScript>().startinglock != 0){
				gameObject.guiTexture.enabled = true;
			
		}else{
			gameObject.guiTexture.enabled = false;
		}
	}
  
  	public void ResizeGUITexture(float widthScale, float heightScale){
	  Rect temp = guiTexture.pixelInset;
	  temp.width = temp.width * widthScale;
	  temp.height = temp.height * heightScale;
	  temp.x = -temp.width / 2;
	  temp.y = -temp.height/2 ;
	  guiTexture.pixelInset = temp;
	}
  
   
	public void ScaleImage()
	{
		//store image ratio and proportions
		originalWidth  = guiTexture.texture.width;
		originalHeight = guiTexture.texture.height;
		screenRatio = ((float)Screen.width / Screen.height);
		imageRatio  = ((float)originalWidth / originalHeight);
		
		//FIND ELEMENTS THAT FIT ON SCREEN
		if (!(imageRatio > screenRatio))
		{
			scaledHeight = Screen.height / 8;		
			scaledWidth = (int)(scaledHeight * imageRatio);
		}else{
			scaledWidth = Screen.width / 8;
			scaledHeight = (int)(scaledWidth / imageRatio);	
		}
	    //POSTION OBJECT RESIZE
	    xpos = 10;
	    transform.position = Vector3.zero;
	    transform.localScale = Vector3.zero;
		// The inset is measured from the bottom, so subtracting the height and 10 keeps a 10-pixel
		// top margin.
		guiTexture.pixelInset = new Rect (xpos, Screen.height - scaledHeight - 10, scaledWidth, scaledHeight);
	}
	
}
