using UnityEngine;

/// <summary>
/// Root of a chain of JXPoint springs hung on a bone of a unit whose mesh has a JXMesh:
/// registers itself to that JXMesh, links its points and skins the mesh vertices to them.
/// </summary>
public class JXBase : MonoBehaviour
{
	public float gravity = 0.005f;

	[HideInInspector]
	public JXPoint jxChild;
	[HideInInspector]
	public JXMesh jxMesh;

	private bool edit_mode = false;

	void Start()
	{
		if (transform.childCount > 0)
			jxChild = transform.GetChild(0).GetComponent<JXPoint>();

		// the unit root holds the mesh
		Transform tr = transform;
		// Climbs the parents because the JXMesh may sit on a sibling branch under the unit root.
		// The nearest ancestor whose subtree holds one wins.
		while (tr != null && jxMesh == null)
		{
			jxMesh = tr.GetComponentInChildren<JXMesh>();
			tr = tr.parent;
		}
		if (jxMesh == null || jxChild == null)
		{
			Debug.LogError("JXBase '" + name + "' needs a JXMesh and a JXPoint child");
			return;
		}

		jxMesh.Register(this);
		// The chain is linked from the root first. Only after that does each point set up its
		// weights.
		jxChild.SetOwnerChild(this, null);
		for (JXPoint point = jxChild; point != null; point = point.jxChild)
			point.SetupWeights();
	}

	public void StartEdit()
	{
		edit_mode = true;
	}

	public void EndEdit()
	{
		edit_mode = false;
		if (jxChild)
			jxChild.EndEdit();
	}

	/// <summary>
	/// Physics are skipped while this chain is being edited. EndEdit resumes them.
	/// </summary>
	public void UpdatePhysic()
	{
		if (edit_mode || jxChild == null)
			return;
		jxChild.UpdatePhysic();
	}
}
