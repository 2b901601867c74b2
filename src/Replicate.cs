using UnityEngine;

/// <summary>
/// Lays out copies - 1 clones of the template in rows of xCount, starting from the template's
/// position.
/// </summary>
public class Replicate : MonoBehaviour
{
    public GameObject template;
    public float xIncr;
    public float yIncr;
    public int copies;
    public int xCount;

    void Start()
    {
        // Get my position
        float x = template.transform.position.x;
        float y = template.transform.position.y;

        // Make copies of myself
        for (int i = 1; i < copies; i++)
        {
            // Increment location, wrap around, make a copy of yourself
            if (i % xCount == 0)
            {
                y = y + yIncr;
                x = template.transform.position.x;
            }
            else
            {
                x = x + xIncr;
            }

            Vector3 p = new Vector3(x, y, template.transform.position.z);

            Instantiate(template, p, template.transform.rotation);
        }
    }
}
