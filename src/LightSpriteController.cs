using UnityEngine;


/// <summary>
/// Can add a child point light in front of the sprite, moved pointLightNegOffset toward the camera
/// on z.
/// </summary>
public class LightSpriteController : MonoBehaviour {

    public bool addPointLight;
    public bool pointLightOn = true;
    public GameObject pointLight;
    public float pointLightRange = 5f;
    public float pointLightIntesity = 5f;
    public float verticalOffset;
    public float pointLightNegOffset = 2;

    private Light lightGO;

	// Use this for initialization
	void Start () {
        if(addPointLight)
        {
            GameObject pGO = Instantiate(pointLight, new Vector3(transform.position.x, transform.position.y + verticalOffset, transform.position.z - pointLightNegOffset), transform.rotation) as GameObject;
            pGO.transform.parent = transform;
            lightGO = pGO.GetComponent<Light>();
            lightGO.range = pointLightRange;
            // The intensity comes from GameManager, so pointLightIntesity has no effect here.
            lightGO.intensity = GameManager.Instance.pointLightIntensity;
            if (!pointLightOn)
            {
                lightGO.enabled = false;
            }
        }
		
	}

    public void enablePointLight(bool enable)
    {
        // Does nothing before Start has made the light, or when no light is added.
        if(addPointLight && lightGO != null)
        {
            if(enable)
            {
                lightGO.enabled = true;
            }
            else
            {
                lightGO.enabled = false;
            }
        }
    }
}
