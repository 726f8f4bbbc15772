/*
 * Animation-event target that hands cleanup to the parent Enemy's ReleaseObject.
 */
using UnityEngine;

public class EnemyDeathAnimatorCallback : MonoBehaviour
{
	void Start(){}
	void Update(){}

	public void EnemyDeathCallback(int enemType)
	{
		GetComponentInParent<Enemy>().ReleaseObject();
	}
}
