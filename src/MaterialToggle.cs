using UnityEngine;
using UnityEngine.UI;

public class MaterialToggle : MonoBehaviour
{
    public Material offMat; // Material to use when toggling to "off" state.
    public Material onMat; // Material to use when toggling to "on" state.
    public bool isOn;

    public MeshRenderer toggleRenderer; // MeshRenderer that contains the materials array that you want to toggle between.
    public int matIndex; // Index of the material from the materials array that you want to toggle.


    void Start()
    {
        // Grab the renderer if it wasn't previously assigned.
        if (toggleRenderer == null)
            toggleRenderer = GetComponent<MeshRenderer>();

        // Check that the matIndex is within the bounds of the materials array.
        if (matIndex >= toggleRenderer.materials.Length)
        {
            Debug.LogError("matIndex for MaterialToggle is out of bounds for the toggleRenderer materials array");
        }

        // Initialize the material to the current state.
        SetOnOff(isOn);
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void SetOnOff(bool on)
    {
        // isOn is stored before the bounds check, so it changes even when an out-of-range index
        // leaves the material untouched.
        isOn = on;

        // Get a reference to the materials array.
        Material[] mats = toggleRenderer.materials;

        // Update the material at the specified index
        if (matIndex < mats.Length)
        {
			// The materials getter hands back a copy, so this edit only shows once the array is
			// assigned back to the renderer.
			if (isOn)
				mats[matIndex] = onMat;
			else
				mats[matIndex] = offMat;
        }
        else
        {
            Debug.LogError("matIndex for MaterialToggle is out of bounds for the toggleRenderer materials array");
            // Leaves the renderer's materials as they were.
            return;
        }

        // Set the materials back to the renderer
        toggleRenderer.materials = mats;
    }


    public void Toggle()
    {
        isOn = !isOn;
        SetOnOff(isOn);
    }
}
