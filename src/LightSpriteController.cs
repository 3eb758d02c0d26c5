/*
 * Optionally spawns a point light prefab as a child, placed verticalOffset above the object and
 * pointLightNegOffset toward negative z. It sets the light's range and takes its intensity from
 * GameManager, and enablePointLight toggles the light later.
 */
using UnityEngine;


public class LightSpriteController : MonoBehaviour {

    public bool addPointLight;
    public bool pointLightOn = true;
    public GameObject pointLight;
    public float pointLightRange = 5f;
    public float pointLightIntesity = 5f;
    public float verticalOffset;
    public float pointLightNegOffset = 2;

    private Light lightC;

	// Use this for initialization
	void Start () {
        if(addPointLight)
        {
            GameObject pGO = Instantiate(pointLight, new Vector3(transform.position.x, transform.position.y + verticalOffset, transform.position.z - pointLightNegOffset), transform.rotation) as GameObject;
            pGO.transform.parent = transform;
            lightC = pGO.GetComponent<Light>();
            lightC.range = pointLightRange;
            // Intensity comes from GameManager, not from pointLightIntesity.
            lightC.intensity = GameManager.Instance.pointLightIntensity;
            if (!pointLightOn)
            {
                lightC.enabled = false;
            }
        }
		
	}

    public void enablePointLight(bool enable)
    {
        // Does nothing when no light was created in Start.
        if(addPointLight && lightC != null)
        {
            if(enable)
            {
                lightC.enabled = true;
            }
            else
            {
                lightC.enabled = false;
            }
        }
    }
}
