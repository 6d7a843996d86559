/*
 * On Awake, destroys this object when the graphics preset is below lowestPreset.
 */
using UnityEngine;

[System.Serializable]
public class DeleteIfDetail : MonoBehaviour
{
	public int lowestPreset;
	
	public virtual  void  Awake (){
		if (GameSettings.gfxPreset<lowestPreset)
			Object.Destroy(gameObject);
	}
	
	public virtual  void  Main (){
	}
	
}
