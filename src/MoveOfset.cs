/*
 * Scrolls the main texture sideways each frame, its x offset equal to elapsed time times
 * scrollSpeed.
 */
using UnityEngine;

public class MoveOfset : MonoBehaviour
{
    public Renderer rend;
    public float scrollSpeed = 0.5f;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
