/*
 * Each frame, sets the renderer's material texture scale and offset from cosine and sine curves of
 * elapsed time, so the surface texture drifts back and forth.
 */
using UnityEngine;

[System.Serializable]
public class Waves : MonoBehaviour
{
	public float scrollSpeed = 0.25f;
	public float m_SpeedX = 5;
	public float m_SpeedY = 5;
	public float m_RepeatX = 1;
	public float m_RepeatY = 1;
	public float m_StretchX = 0.125f;
	public float m_StretchY = 0.125f;
	public float m_VertWaveHeight = 2.0f;
	
	public void Update() 
	{
    	// Time is divided by the speed, so larger values slow the swing; the default of 5 gives a
    	// period of about 31 seconds.
    	float offset1 = (Mathf.Cos(Time.time / m_SpeedX) * m_StretchX) + m_RepeatX;
    	float offset2 = (Mathf.Sin(Time.time / m_SpeedY) * m_StretchY) + m_RepeatY;
		// At time zero with the defaults, the offset is (-(1.125 + 0.125), -(1 + 0.125)), which is
		// (-1.25, -1.125).
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2((offset1 + m_StretchX) * -1, (offset2 + m_StretchY) * -1);
    	GetComponent<Renderer>().material.mainTextureScale = new Vector2(offset1, offset2); 
    }
}
