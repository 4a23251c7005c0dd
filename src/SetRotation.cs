/*
 * Feeds the device gyroscope's attitude into the _Rotation matrix of four Segmenting materials
 * every frame. ShaderProperties only holds a shader reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetRotation : MonoBehaviour {
	public static SetRotation I;
	public int angle = 30;
	public int speed = 2;
	public float X,Y,Z;

	public List<Material> SequinsSides;
	public List<Material> SequinsSides1;
	public List<Material> SequinsSides2;
	public List<Material> SequinsSides3;

	public Material[]materials;

	public ReflectionProbe probe;

	void Awake(){
		I = this;
	}

	void Start(){
		Input.gyro.enabled = true;
	}

	Vector3 gyroEuler = new Vector3();
	Quaternion rot = new Quaternion();
	Matrix4x4 m = new Matrix4x4();


	void Update(){
		gyroEuler = Input.gyro.attitude.eulerAngles;
		
		// Each Euler angle is multiplied by speed, so with speed 2 a 30° gyro tilt becomes 60°.
		// The matrix has no translation and unit scale.
		rot = Quaternion.Euler(gyroEuler.x*speed, gyroEuler.y*speed, gyroEuler.z*speed);
		
		m.SetTRS(Vector3.zero, rot, new Vector3(1,1,1));

		Segmenting.I.mat1.SetMatrix("_Rotation", m);
		Segmenting.I.mat3.SetMatrix("_Rotation", m);
		
		Segmenting.I.mat2.SetMatrix("_Rotation", m);
		Segmenting.I.mat4.SetMatrix("_Rotation", m);
	}

}

[System.Serializable]
public class ShaderProperties : MonoBehaviour {
	public Shader shader;
	
}
