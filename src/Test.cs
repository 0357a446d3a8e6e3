using UnityEngine;

public class Test : MonoBehaviour
{
	GameObject clone;
	LineRenderer line;
	int i;
	public GameObject target;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			clone = Instantiate<GameObject>(target, target.transform.position, Quaternion.identity);
			line = clone.GetComponent<LineRenderer>();
			line.SetColors(Color.red, Color.blue);
			line.SetWidth(0.2f, 0.1f);
			i = 0; 
		}
		if(Input.GetMouseButton(0))
		{
			i++;
			line.SetVertexCount(i);
			line.SetPosition(i - 1, Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 15)));

		}
	}
}
