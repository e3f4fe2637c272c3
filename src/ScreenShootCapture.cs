/*
 * Saves a PNG screenshot on F12 at CaptureSizeFactor times the screen resolution. It counts
 * screenshotCount up until the numbered name is not an existing file, so earlier shots are not
 * overwritten.
 */
using UnityEngine;
using System.IO;

public class ScreenShootCapture : MonoBehaviour {

	private int screenshotCount; 
	public int CaptureSizeFactor = 1;
                               
	void Update () 
	{  
		if(Input.GetKeyDown( KeyCode.F12 ) )   
		{    
			takeScreenShoot();  
		}
    }
                                   
	void takeScreenShoot() 
	{    
		string filename;  

		
	do{  
			  screenshotCount++;
			  filename = "screenshot" + screenshotCount + ".png";
	  }while (File.Exists(filename));

		Application.CaptureScreenshot(filename,CaptureSizeFactor);   
				                                                        
	}
}
