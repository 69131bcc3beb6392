/*
 * Every time the bullet is enabled, it sets its velocity to _Speed along its own up axis.
 */
using UnityEngine;

//シンプルな弾クラス
[RequireComponent( typeof(Rigidbody2D) )]
public class UbhSimpleBullet : UbhMonoBehaviour
{
	public int _Power = 1;

	[SerializeField]
	private float _Speed = 10f;

	//有効になった時
	private void OnEnable() {
		//指定したスピードで移動する
		rigidbody2D.velocity = transform.up.normalized * _Speed;
	}
}
