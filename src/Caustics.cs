/*
 * Each frame, drives the renderer's material texture scale and offset along cosine and sine curves
 * of elapsed time, giving a slowly swaying texture.
 */
using UnityEngine;

[System.Serializable]
public class Caustics : MonoBehaviour
{
	public float scrollSpeed = 0.25f;
	public int m_SpeedX = 5;
	public int m_SpeedY = 5;
	public int m_RepeatX = 1;
	public int m_RepeatY = 1;
	public float m_StretchX = 0.125f;
	public float m_StretchY = 0.125f;
	public int m_VertWaveHeight = 2;
	
	public void Update() 
	{
    	float offset1 = (Mathf.Cos(Time.time / m_SpeedX) * m_StretchX) + m_RepeatX;
    	float offset2 = (Mathf.Sin(Time.time / m_SpeedY) * m_StretchY) + m_RepeatY;
		// At time zero with the default values, offset1 is 1.125 and offset2 is 1, giving a
		// texture offset of (-0.5625, -2) and a scale of (1.125, 1).
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset1 * -1 / 2, offset2 * -1 * m_VertWaveHeight);
    	GetComponent<Renderer>().material.mainTextureScale = new Vector2(offset1, offset2); 
    }
}
