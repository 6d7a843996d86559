using UnityEngine;

[System.Serializable]
public class GodRayHelper : MonoBehaviour {

	public float alpha = 1.0f;
	
	// Update is called once per frame
	virtual public void Update () {
		alpha = Mathf.Abs(Vector3.Dot(transform.forward, Camera.main.transform.forward));
		renderer.material.SetFloat("Alpha",1-alpha*alpha);
	}
}
