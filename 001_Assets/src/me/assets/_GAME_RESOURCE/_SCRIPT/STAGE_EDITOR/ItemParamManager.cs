/*
 * Builds NGUI widget copies for accessory and costume textures loaded from Resources. Awake caches
 * two scene objects by name. Each Clone method loads a texture by id and stops if the texture is
 * missing or an object with the target name already exists. Otherwise it duplicates a template
 * widget under a list object and gives the copy its own material carrying that texture.
 */
using UnityEngine;

public class ItemParamManager : MonoBehaviour
{
	public int param;

	const string kResrcAccePath = "UI/img_acce/texture_acce/";
	const string kResrcHukuPath = "UI/img_huku/texture_huku/";
    public GameObject m_charaRoot;
    public GameObject m_acce;

    // Use this for initialization
    void Awake ()
    {
        // GameObject.Find matches only active objects by name, so these stay null if no active
        // body_root or acce exists at Awake.
        m_charaRoot=GameObject.Find("body_root");
        m_acce = GameObject.Find("acce");
    }
	void Start () {
	}
	void Update () {
	}
    public void CloneAcce(int id)
    {
        string path = kResrcAccePath;
        // For id 3 this loads UI/img_acce/texture_acce/acce_3. A missing asset, or one that is not
        // a Texture, yields null and the method returns.
        Texture tex = Resources.Load(path + "acce" + "_" + id) as Texture;
	if (tex == null) {
		return;
	}
        string objName = "acce" + "_" + id;
        // The name check makes a repeat call with the same id do nothing while that copy is active
        // in the scene.
        if (GameObject.Find(objName) != null) return;
        GameObject parent = GameObject.Find("acce_list");
        GameObject org = GameObject.Find("body_root").transform.FindChild("acce").gameObject;
        GameObject inst = Instantiate(org) as GameObject;
        inst.transform.parent = parent.transform;
        inst.transform.localPosition = new Vector3(0, 0, -10);
        inst.name = objName;
        UIWidget mat_org = org.GetComponent<UIWidget>();
        UIWidget mat_inst = inst.GetComponent<UIWidget>();
        // Building a new Material from the template's gives the copy its own instance, so setting
        // mainTexture below leaves the template and other copies unchanged.
        mat_inst.material = new Material(mat_org.material);
        mat_inst.material.name = "acce" + "_mat_" + id;
        mat_inst.material.mainTexture = tex;
	// Resizes the widget to match the newly assigned texture.
	mat_inst.MakePixelPerfect ();
    }
    public void CloneIconAcce(int id)
    {
        string path = kResrcAccePath;
        Texture tex = Resources.Load(path + "acce" + "_" + id) as Texture;
        if (tex == null)
        {
            return;
        }
       
        GameObject parent = GameObject.Find("acce_list");
        string objName = "acce_root_" + id;
        if (GameObject.Find(objName) != null) return;
        // Unlike CloneAcce, the copy sits under a new empty root named acce_root_<id>, and that
        // root's name is what the duplicate check uses. The template is the huku_acce object.
        GameObject gRoot = new GameObject(objName);
        GameObject org = GameObject.Find("huku_acce");
        GameObject inst = Instantiate(org) as GameObject;
        inst.name = "acce_" + id;
        gRoot.transform.parent = parent.transform;
        inst.transform.parent = gRoot.transform;

        // Assigning transform.parent keeps world placement, so the root's local scale and position
        // are reset afterwards to sit exactly at acce_list's origin.
        gRoot.transform.localScale = Vector3.one;
        gRoot.transform.localPosition = Vector3.zero;
        inst.transform.localPosition = new Vector3(0, 0, -10);

        UIWidget mat_org = org.GetComponent<UIWidget>();
        UIWidget mat_inst = inst.GetComponent<UIWidget>();
        mat_inst.material = new Material(mat_org.material);
        mat_inst.material.name = "acce" + "_mat_" + id;
        mat_inst.material.mainTexture = tex;
        mat_inst.MakePixelPerfect();
    }

    public void CloneIconHuku(int id)
    {
        string path = kResrcHukuPath;
        // Same flow as CloneIconAcce, but reads huku_<id> textures and places a huku_root_<id>
        // root under huku_list.
        Texture tex = Resources.Load(path + "huku" + "_" + id) as Texture;
        if (tex == null)
        {
            return;
        }

        GameObject parent = GameObject.Find("huku_list");
        string objName = "huku_root_" + id;
        if (GameObject.Find(objName) != null) return;
        GameObject gRoot = new GameObject(objName);
        GameObject org = GameObject.Find("huku_acce");

        GameObject inst = Instantiate(org) as GameObject;
        inst.name = "huku_" + id;
        gRoot.transform.parent = parent.transform;
        inst.transform.parent = gRoot.transform;

        gRoot.transform.localScale = Vector3.one;
        gRoot.transform.localPosition = Vector3.zero;
        inst.transform.localPosition = new Vector3(0, 0, -10);

        UIWidget mat_org = org.GetComponent<UIWidget>();
        UIWidget mat_inst = inst.GetComponent<UIWidget>();
        mat_inst.material = new Material(mat_org.material);
        // Costume copies also get a material name with the acce_mat_ prefix, so an accessory and a
        // costume with the same id share a material name.
        mat_inst.material.name = "acce" + "_mat_" + id;
        mat_inst.material.mainTexture = tex;
        mat_inst.MakePixelPerfect();
    }
}
