/*
 * Moves the inner sky layer at a twentieth of the house's height and keeps the sunrise level with
 * the first floor. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class Sky : MonoBehaviour
{
    public GameObject house;
    public Transform sunrise;
    public Transform firstFloor;
    private GameObject skyInside;
    // Use this for initialization
    void Start()
    {
        skyInside = transform.FindChild("sky_inside").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // For example, a house at y 1000 gives 50.
        float insideY = house.transform.position.y * 0.05f;

        if (insideY < 0)
            insideY = 0;
        // Caps the sum with the sky's own y at 1770, so with a sky y of 1750 insideY is at most
        // 20.
        if (insideY + transform.position.y > 1770)
            insideY = 1770 - transform.position.y;

        skyInside.transform.localPosition = new Vector3(skyInside.transform.localPosition.x, insideY, skyInside.transform.localPosition.z);

        sunrise.position = new Vector3(sunrise.position.x, firstFloor.position.y, sunrise.position.z);
    }
}
