using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    private HUDText hd;

	public float visible_distance = 30f;


	// Use this for initialization
    void Start()
    {
        hd = GetComponent<HUDText>();
        // Shows the name for a day, which is 86400 seconds.
        hd.Add("player_one", Color.white, 60f * 60f * 24f);
    }

    // Update is called once per frame
    void Update()
    {
        // Adds another one-second entry every frame.
        hd.Add("player_one", Color.white, 1);
		
		Vector3 toOther = transform.position - Camera.main.transform.position;
		Debug.Log("unitDir.magnitude: " + toOther.magnitude);

    }
}
