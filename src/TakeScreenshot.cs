/*
 * On each F9 press, saves a screenshot under the next numbered name not already on disk, such as
 * screenshot3.png when 1 and 2 exist.
 */
using UnityEngine;
using System.IO;

public class TakeScreenshot : MonoBehaviour {

    private int screenshotCount = 0;

    void Update() {
        if (Input.GetKeyDown("f9")) {
            string filename;
            do {
                screenshotCount++;
                filename = "screenshot" + screenshotCount + ".png";
            } while (File.Exists(filename));

            Application.CaptureScreenshot(filename);
        }
    }

}
