/*
 * Draws a minimap of tracked objects around the player. vAddCar and vAddBlock spawn one sprite
 * icon per tracked transform, under this object, with either the enemy or the road sprite. Each
 * LateUpdate puts every icon at its transform's x and z, on a plane gfViewScale below the map.
 * Icons farther than gfIconRadius from the player are pulled to the radius edge, and get the far
 * size and colour. The map object is then moved above the player and, if gbRotate is set, turned
 * to the player's heading while the outer texture is counter-rotated. vSetActive stops these
 * updates and hides the canvas together.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class X_Data {
    private string szTag;
    private Sprite xIconSprite;
}

public class scpMiniMap : MonoBehaviour {
    [SerializeField] private Transform gtCanvas;
    [SerializeField] private Transform gtPlayer;
    [SerializeField] private GameObject goOuterTexture;
    [SerializeField] private GameObject goIcon2dObject;
    [SerializeField] private Sprite gxEnemyIcon;
    [SerializeField] private Sprite gxRoadIcon;

    [SerializeField] private List<Transform> gltCarIcons;
    [SerializeField] private List<SpriteRenderer> gltCarRndr;

    [SerializeField] private List<Transform> gltRoadIcons;
    [SerializeField] private List<SpriteRenderer> gltRoadRndr;

    [SerializeField] private List<Transform> gltIconHolder;

    private Transform gtMe;

    [SerializeField] private float gfViewScale = 60f;
    [SerializeField] private float gfIconRadius = 60f;
    [SerializeField] private float gfIconsNormalSize = 3.5f;
    [SerializeField] private float gfIconsFarSize = 2.5f;
    [SerializeField] private Color32 gcIconsNormalColorCar = Color.red;
    [SerializeField] private Color32 gfIconsFarColorCar = Color.yellow;
    [SerializeField] private Color32 gcIconsNormalColorRoad = Color.green;
    [SerializeField] private Color32 gfIconsFarColorRoad = Color.white;
    [SerializeField] private bool gbRotate = true;
    [SerializeField] private bool gbActive = true;

    /// <summary>
    /// The serialized lists are replaced with empty ones, so icons come only from vAddCar and
    /// vAddBlock calls made after this Awake.
    /// </summary>
    private void Awake() {
        gltCarIcons = new List<Transform>();
        gltCarRndr = new List<SpriteRenderer>();
        gltRoadIcons = new List<Transform>();
        gltRoadRndr = new List<SpriteRenderer>();
        gltIconHolder = new List<Transform>();
    }

	void Start() {
        gtMe = transform;   
	}

    void LateUpdate() {
        if(gtPlayer == null) {
            return;   
        }

        if(!gbActive) {
            return;
        }

        Vector3 v3TDpos;
        Vector3 v3Pos;
        // Index i addresses gltIconHolder, gltRoadIcons and gltCarIcons alike: each add puts a null
        // in the other kind's lists, so every icon takes its position from its own holder entry.
        for(int i = 0; i < gltIconHolder.Count; i++) {
            // This uses the map's height from the previous frame, since the map is moved only
            // after this loop. With gfViewScale 60, the map sits 120 m above the player and icons
            // about 60 m above.
            v3TDpos = new Vector3(gltIconHolder[i].transform.position.x,
                                    transform.position.y - gfViewScale,
                                    gltIconHolder[i].transform.position.z);

            // The player is projected onto the same plane, so the distance test below measures
            // only the horizontal gap.
            v3Pos = new Vector3(gtPlayer.position.x,
                                transform.position.y - gfViewScale,
                                gtPlayer.position.z);

            // A null here means this index holds a car, so only the car branch below acts on it.
            if(i < gltRoadIcons.Count && gltRoadIcons[i] != null) {
                // With the default radius 60, an object 100 m away gets an icon 60 m out in the
                // same direction, drawn at size 2.5 in the far colour.
                if(Vector3.Distance(v3TDpos,v3Pos) > gfIconRadius) {
                    Vector3 v3fromOriginToObject = v3TDpos - v3Pos;
                    gltRoadIcons[i].position =  v3Pos + Vector3.ClampMagnitude(v3fromOriginToObject,gfIconRadius);
                    gltRoadIcons[i].localScale = new Vector3(gfIconsFarSize,gfIconsFarSize,gfIconsFarSize);
                    gltRoadRndr[i].color = gfIconsFarColorRoad;
                }
                else {
                    gltRoadIcons[i].position = v3TDpos;
                    gltRoadIcons[i].localScale = new Vector3(gfIconsNormalSize,gfIconsNormalSize,gfIconsNormalSize);
                    gltRoadRndr[i].color = gcIconsNormalColorRoad;
                }
            }

            if(i < gltCarIcons.Count && gltCarIcons[i] != null) {
                // Same clamping as for road icons, using the car colours.
                if(Vector3.Distance(v3TDpos,v3Pos) > gfIconRadius) {
                    Vector3 v3fromOriginToObject = v3TDpos - v3Pos;
                    gltCarIcons[i].position =  v3Pos + Vector3.ClampMagnitude(v3fromOriginToObject,gfIconRadius);
                    gltCarIcons[i].localScale = new Vector3(gfIconsFarSize,gfIconsFarSize,gfIconsFarSize);
                    gltCarRndr[i].color = gfIconsFarColorCar;
                }
                else {
                    gltCarIcons[i].position = v3TDpos;
                    gltCarIcons[i].localScale = new Vector3(gfIconsNormalSize,gfIconsNormalSize,gfIconsNormalSize);
                    gltCarRndr[i].color = gcIconsNormalColorCar;
                }
            }
        }

        float fNewHeight = gfViewScale * 2;
        // Places the map gfViewScale times two above the player, for example 120 m with the
        // default 60.
        gtMe.position = new Vector3(gtPlayer.position.x, gtPlayer.position.y + fNewHeight, gtPlayer.position.z);
        if(gbRotate) {
            // A pitch of 90 degrees looks straight down, and the yaw follows the player so the map
            // turns with the heading.
            gtMe.localRotation = Quaternion.Euler(90f, gtPlayer.localRotation.eulerAngles.y, 0f);
            if(goOuterTexture != null) {
                // The negative player yaw around z counter-turns the outer UI ring against the
                // map.
                goOuterTexture.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, -gtPlayer.eulerAngles.y);
            }
        }
    }

    public void vAddCar(Transform t_Obj) {
        GameObject goInst;
        goInst = Instantiate(goIcon2dObject);
        // Parented to the minimap so the icon follows it. Its y of 0 is replaced on the next
        // LateUpdate.
        goInst.transform.SetParent(this.transform);
        goInst.transform.position = new Vector3(t_Obj.position.x,0f,t_Obj.position.z);
        SpriteRenderer xSpRnd = goInst.GetComponent<SpriteRenderer>();
        xSpRnd.sprite = gxEnemyIcon;
        gltCarIcons.Add(goInst.transform);        
        gltCarRndr.Add(xSpRnd);
        gltRoadIcons.Add(null);
        gltRoadRndr.Add(null);
        // Each add grows gltIconHolder and all four icon lists together. Entries are never removed.
        gltIconHolder.Add(t_Obj);
    }

    public void vAddBlock(Transform t_Obj) {
        GameObject goInst;
        goInst = Instantiate(goIcon2dObject);
        goInst.transform.SetParent(this.transform);
        goInst.transform.position = new Vector3(t_Obj.position.x,0f,t_Obj.position.z);
        SpriteRenderer xSpRnd = goInst.GetComponent<SpriteRenderer>();
        xSpRnd.sprite = gxRoadIcon;
        gltRoadIcons.Add(goInst.transform);
        gltRoadRndr.Add(xSpRnd);
        gltCarIcons.Add(null);
        gltCarRndr.Add(null);
        gltIconHolder.Add(t_Obj);
    }

    public void vSetActive(bool b_Mode) {
        gbActive = b_Mode;
        // gbActive gates LateUpdate, so hiding the canvas also freezes icon and map movement.
        gtCanvas.gameObject.SetActive(gbActive);
    }

    public void vSwapActive() {
        vSetActive(!gbActive);
    }
}
