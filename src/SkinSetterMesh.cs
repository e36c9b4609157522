/*
 * On enable, replaces the MeshFilter's mesh with the one at Controller's equipped skin index.
 */
using UnityEngine;

public class SkinSetterMesh : MonoBehaviour
{
	
	public Mesh[] skinsMeshes;
	
	

	void OnEnable ()
	{
		

		this.GetComponent<MeshFilter>().mesh = skinsMeshes[Controller.Instance.skinEquipaggiata];

	}
}
