using UnityEngine;

/// <summary>
/// The look variants of one court: shows the floor and hoop objects that match the store ids the
/// player chose, and the first of each for an empty or unknown id.
/// </summary>
public class CourtVariants : MonoBehaviour
{
    // Each variant object is named after its store item id; the first one is the default.
    public GameObject[] courtVariants;
    public GameObject[] hoopVariants;

    public void SetPlayerCourtVariant(string courtVariant, string hoopVariant)
    {
        ShowVariant(courtVariants, courtVariant);
        ShowVariant(hoopVariants, hoopVariant);
    }

    private void ShowVariant(GameObject[] variants, string id)
    {
        int shown = 0;
        for (int i = 0; i < variants.Length; i++)
        {
            if (variants[i].name == id)
                shown = i;
        }

        for (int i = 0; i < variants.Length; i++)
        {
            variants[i].SetActive(i == shown);
        }
    }
}
