/*
 * Saves PNG screenshots when a key goes down: P captures at the current screen size, and O at the
 * oversized width and height. On a capture frame, it finds every camera and sorts them by
 * ascending depth. It then renders each camera alone into its own RenderTexture, reads the result
 * into a texture and writes one PNG per camera. keyPressedLast and fileCounter persist across
 * frames.
 */
using System;
using System.IO;
using UnityEngine;

public class ScreenShootTaker : MonoBehaviour
{
    public int OversizedScreenShootWidth = 4096;
    public int OversizedScreenShootHeight = 2304;
    bool keyPressedLast;
    int fileCounter = 1;

    void Update()
    {
        bool PressedCurrentSize = Input.GetKeyDown(KeyCode.P);
        bool PressedOversized = Input.GetKeyDown(KeyCode.O);

        if (PressedCurrentSize || PressedOversized)
        {
            // keyPressedLast blocks repeat captures until a frame passes with no key down.
            if (!keyPressedLast)
            {
                keyPressedLast = true;

                // If both keys go down in the same frame, O wins and the oversized size is used.
                int Width = OversizedScreenShootWidth;
                int Height = OversizedScreenShootHeight;

                if (!PressedOversized)
                {
                    Width = Screen.width;
                    Height = Screen.height;
                }

                Camera[] allCameras = FindObjectsOfType(typeof(Camera)) as Camera[];

                // This selection sort picks, on each pass, the lowest depth among the indices not
                // yet used. Depths of 1, -1 and 0 come out in index order 1, 2, 0. Equal depths
                // keep their original order, because the comparison is strict.
                int minDepthIndex = 0;

                // ORDENAR LOS CAMARAS
                var usedIndices = new System.Collections.Generic.List<int>();
                var sortedCameras = new System.Collections.Generic.List<Camera>();
                while (sortedCameras.Count != allCameras.Length)
                {
                    float minDepth = System.Single.MaxValue;
                    for (int t = 0; t < allCameras.Length; t++)
                    {
                        if (usedIndices.Contains(t))
                            continue;

                        if (allCameras[t].depth < minDepth)
                        {
                            minDepthIndex = t;
                            minDepth = allCameras[t].depth;
                        }
                    }
                    usedIndices.Add(minDepthIndex);
                    sortedCameras.Add(allCameras[minDepthIndex]);
                }
                allCameras = sortedCameras.ToArray();

                foreach (Camera cam in allCameras)
                {
                    // Each camera renders alone into a fresh texture, so every PNG holds one
                    // camera's output rather than a composite.
                    RenderTexture rt = new RenderTexture(Width, Height, 4);
                    cam.targetTexture = rt;
                    cam.Render();
                    // Clearing targetTexture sends the camera back to drawing on the screen.
                    cam.targetTexture = null;
                    // RGB24 has no alpha channel, so the saved images are opaque.
                    Texture2D tex = new Texture2D(Width, Height, TextureFormat.RGB24, false);
                    // ReadPixels copies from the active RenderTexture, so rt must be active during
                    // the read and released afterwards.
                    RenderTexture.active = rt;
                    tex.ReadPixels(new Rect(0, 0, Width, Height), 0, 0, false);
                    RenderTexture.active = null;

                    UnityEngine.Object.Destroy(rt);
                    byte[] data = tex.EncodeToPNG();
                    // On Windows, files go into a screenshots folder inside the data folder;
                    // elsewhere, they go into one next to it. File.WriteAllBytes throws if that
                    // folder does not exist.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        // fileCounter keeps same-second files apart; it counts on across captures,
                        // so a second capture in the same second does not overwrite the first.
                        File.WriteAllBytes(Application.dataPath + "/screenshots/screen" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + " " + fileCounter + ".png", data);
                        
                    }
                    else 
                    { 
                        File.WriteAllBytes(Application.dataPath + "/../screenshots/screen" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + " " + fileCounter + ".png", data);
                    }
                    UnityEngine.Object.Destroy(tex);
                    ++fileCounter;
                }//foreach cam
                // Returning here skips the flag reset below, so keyPressedLast stays true into the
                // next frame.
                return;
            }//if was not already pressed
        }//if was pressed

        // This is reached when no key went down, or when the previous frame already captured.
        // Either way the flag clears, so the next key-down can capture again.
        keyPressedLast = false;
    }//end update
}//end class
