using UnityEngine;


public class ExtraShaders_Dissolve : MonoBehaviour
{
	public Material m_Mat;

	public float m_fTime = 0f;
	public float m_fDestruktionSpeed = 0.3f;

	// Use this for initialization
	void Start ()
	{
		// renderer.material gives this object its own material copy, so sharers aren't dissolved.
		m_Mat = renderer.material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rises by speed per second, never clamped.
		m_fTime += Time.deltaTime * m_fDestruktionSpeed;
	
		m_Mat.SetFloat ("_SliceAmount", m_fTime);
	}

	void Dissolve_Reset()
	{
		print ("Dissolve_Reset=================");
		m_fTime = 0f;
		m_Mat.SetFloat ("_SliceAmount", m_fTime);
	}
}
