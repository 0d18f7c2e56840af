/*
 * Shows a short-lived sprite streak that faces the main camera at a random or given Z roll, fades
 * its alpha and morphs its scale from startLocalScale to endLocalScale, then destroys its
 * GameObject.
 */
using UnityEngine;
using System;

public class StrikeLine : MonoBehaviour {
    
    private Sprite sprite;
    private float counter = 0;

    public Vector3 startLocalScale = new Vector3(0.9f, 0.7f, 1); 
    public Vector3 endLocalScale = new Vector3(4.9f, 0.001f, 1); 

    public float scale = 1;
    public float time = 0.55f;
    public float timeVar = 0.1f;

    public Color color = new Color(0.1f, 0.6f, 1.0f, 1.0f);
    private float alpha = 1;

    private float rotationZ;

    void Awake()
    {
        rotationZ = UnityEngine.Random.value * 360;
    }

    public void SetRotation(float value) 
    {
        rotationZ = value;
    }

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent(typeof(Sprite)) as Sprite;

        float angle = UnityEngine.Random.value*360;

        counter = 0;

        transform.localScale = new Vector3(scale*0.2f, scale*1.7f, scale);

        transform.LookAt(Camera.main.transform);
        transform.Rotate(0, 0, rotationZ);

        sprite.SetColor(color);
        alpha = 1;

        // With time 0.55 and timeVar 0.1 the factor lies between 0.9 and 1.1, giving a lifetime of
        // 0.495 to 0.605 seconds.
        time *= (1f- timeVar + UnityEngine.Random.value * timeVar * 2);

    }

    // Update is called once per frame
    void Update()
    {
        float delta = Mathf.Clamp(Time.deltaTime, 0, 0.066f);
        counter += delta;

        if (counter >= (time))
        {
            Destroy(gameObject);
            return;
        }

        // mult reaches 1 at half the lifetime, so the fade and scale change finish then and the
        // streak stays invisible at endLocalScale until destroyed.
        float mult = Mathf.Clamp(counter / (time) * 2, 0, 1);

        sprite.SetColor(new Color(color.r, color.g, color.b, (1-mult)*alpha));

        transform.localScale = startLocalScale * (1-mult) + endLocalScale * mult;

    }
}
