using UnityEngine;

public class EnemyDeathAnimatorCallback : MonoBehaviour
{
	void Start(){}
	void Update(){}

	public void EnemyDeathCallback(int enemType)
	{
		var parentEnemyObj = GetComponentInParent<Enemy>();
		parentEnemyObj.ReleaseObject();
	}
}
