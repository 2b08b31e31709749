using UnityEngine;

public class MeshSwapper : MonoBehaviour
{
    public int baseMesh; // index of mesh to set as active initially
    SkinnedMeshRenderer[] meshes;
    int curMesh;

    void Start()
    {
        // Children inactive at this point are skipped, so the collected order sets the indices
        // used below.
        meshes = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < meshes.Length; i++)
        {
            // set all the meshes to inactive unless they are the default
            if (i != baseMesh)
            {
                meshes[i].gameObject.active = false;
            }
        }

        curMesh = baseMesh;
    }

    public void NextMesh()
    {
        // Switches to next mesh
        meshes[curMesh].gameObject.active = false;
        curMesh++;
        // Wraps from the last mesh back to the first.
        if (curMesh == meshes.Length)
        {
            curMesh = 0;
        }
        meshes[curMesh].gameObject.active = true;
    }

    public void SetMesh(int index)
    {
        // sets mesh to the one at index
        if (index < 0 || index >= meshes.Length)
            return;
        // Deactivate before activating, so passing the current index leaves that mesh shown.
        meshes[curMesh].gameObject.active = false;
        meshes[index].gameObject.active = true;
        curMesh = index;
    }

    public string GetMeshName(int index)
    {
        return meshes[index].gameObject.name;
    }

    public int GetCurIndex()
    {
        return curMesh;
    }

    public int GetMeshCount()
    {
        return meshes.Length;
    }
}
