using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class ResolutionDropdown : MonoBehaviour {

    public TMP_Dropdown resolutionDropdown;

    /// <summary>
    /// Slot 5 is reserved for the current resolution when it is not among the first five preset
    /// sizes.
    /// </summary>
    int[] listofWidths = new int[6] { 800, 1280, 1366, 1600, 1920, 0 };
    int[] listofHeights = new int[6] { 600, 720, 768, 900, 1080, 0 };
    // The slot of the arrays above that each dropdown entry stands for.
    List<int> slots = new List<int>();

    // Use this for initialization
    void Start () {

        resolutionDropdown.ClearOptions();

        List<string> possibleResolutions = new List<string>();

        foreach(Resolution resolution in Screen.resolutions)
        {
            // Only presets the display reports are listed, each once however many refresh rates
            // it comes at; slots keeps the array index of each entry.
            for (int j = 0; j < listofWidths.Length - 1; j++)
            {
                if (resolution.width == listofWidths[j] && resolution.height == listofHeights[j] && !slots.Contains(j))
                {
                    string res = resolution.width + " x " + resolution.height;
                    possibleResolutions.Add(res);
                    slots.Add(j);
                }
            }
        } 

        bool isPreset = false;
        int value = 0;
        for(int i = 0; i < listofWidths.Length - 1; i++)
        {
            // Matches width and height; any other size goes to slot 5.
            if(Screen.currentResolution.width == listofWidths[i] && Screen.currentResolution.height == listofHeights[i])
            {
                resolutionDropdown.value = i;
                value = slots.IndexOf(i);
                isPreset = true;
                break;
            }
        }

        if(!isPreset)
        {
            this.listofWidths[5] = Screen.currentResolution.width;
            this.listofHeights[5] = Screen.currentResolution.height;

            string res = listofWidths[5] + " x " + listofHeights[5];
            possibleResolutions.Add(res);
            slots.Add(5);
            resolutionDropdown.value = 5;
            value = slots.Count - 1;

        }

        resolutionDropdown.AddOptions(possibleResolutions);

        // Set again once the options exist, so a resolution added to slot 5 is the one shown.
        resolutionDropdown.value = value;

        resolutionDropdown.RefreshShownValue();
	}
	
    public void SetResolution()
    {
        // Index into the parallel arrays by the slot of the dropdown's entry, keeping the current
        // fullscreen mode.
        Screen.SetResolution(listofWidths[slots[resolutionDropdown.value]], listofHeights[slots[resolutionDropdown.value]], Screen.fullScreen);
        Debug.Log("e");
    }
}
