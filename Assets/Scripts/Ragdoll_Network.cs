/*
 * Runs a networked ragdoll with a respawn countdown. Offline (NETWORK pref 0), it strips its
 * PhotonView and itself. Otherwise the owner's copy shows a countdown on a label, then turns on
 * the child dissolve effects. When one finishes, it destroys the ragdoll over the network and
 * creates a new PLAYER_ANIMAL prefab at a Master_Join spawn point. destroy_flag and then
 * create_flag make this happen once.
 */
using UnityEngine;

public class Ragdoll_Network : MonoBehaviour
{
    private ExtraShaders_Dissolve [] dissolve;
    private float time_destroy_start = 0;
    public float time_destroy_max = 3f;
    private bool destroy_flag = false;
    private bool create_flag = false;
	private static PhotonView ScenePhotonView;

    private UILabel label_count;

    // Use this for initialization
    void Start()
    {
		// Dissolve stays off until the countdown ends.
		dissolve = GetComponentsInChildren<ExtraShaders_Dissolve> ();
		Set_ExtraShaders_Dissolve (false);

        ScenePhotonView = gameObject.GetComponent<PhotonView>(); 

		// Offline play skips the rest of setup.
		if( PlayerPrefs.GetInt("NETWORK") == 0 )
		{
            DestroyImmediate(ScenePhotonView);
			DestroyImmediate(this);
			return;
		}

		DestroyImmediate(GetComponent<AudioSource>());

        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");


		Rigidbody[] RigidbodyList = gameObject.GetComponentsInChildren<Rigidbody>();
   
		for (int cnt = 0; cnt < RigidbodyList.Length; ++cnt) 
		{
			RigidbodyList[cnt].gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		}


		if( ScenePhotonView.isMine ) 
		{

            gameObject.tag = "Player";

			label_count = GameObject.Find("Label Count").GetComponent<UILabel>();
			label_count.enabled = true;
			
			time_destroy_start = Time.time;

            // Each death adds 5 seconds, capped at 60: DEATH_COUNT 3 gives 18 seconds, and 12
            // gives 63, clamped to 60.
            time_destroy_max = 3f + (PlayerPrefs.GetInt("DEATH_COUNT") * 5f);
			if( time_destroy_max > 60f )
			{
				time_destroy_max = 60f;
			}
			
		}
	}



    
    // Update is called once per frame
    void Update()
    {
        // After the respawn starts, Update does nothing more, so no second copy is created.
        if (create_flag == true) return;

        if (destroy_flag == true)
        {
			if (true == Get_ExtraShaders_Dissolve() && gameObject.tag == "Player") 
			{
                create_flag = true;

                PhotonNetwork.Destroy(gameObject);

                Master_Join scriptMaster_Join = GameObject.Find("Master_Join").GetComponent<Master_Join>();
                Transform Position_Transform = scriptMaster_Join.Create_Position(PlayerPrefs.GetInt("TERRAIN"));

                // Create a new Puppet
                string Animals = PlayerPrefs.GetString("PLAYER_ANIMAL");
				PhotonNetwork.Instantiate(Animals, Position_Transform.position, Position_Transform.rotation, 0);
                Camera.main.GetComponent<GrayscaleEffect>().enabled = false;

            }
        }
		else if(gameObject.tag == "Player") 
		{
            Debug.Log("22222222222222222222222222222222222222222222");

            // The cast truncates, so 4.7 seconds left shows "Respawn: 4".
            float Count_Sec = time_destroy_start + time_destroy_max - Time.time;

            label_count.text = "Respawn: " + ((int)Count_Sec);

            if (Time.time >= time_destroy_start + time_destroy_max)
            {
                Debug.Log("33333333333333333333333333333333333333333333");

                Set_ExtraShaders_Dissolve(true);
                destroy_flag = true;
                label_count.enabled = false;
			}
        }
    }




    void Set_ExtraShaders_Dissolve(bool flag)
	{
        for (int i = 0; i < dissolve.Length; i++)
        {
	        dissolve[i].enabled = flag;
        }
	}


    /// <summary>
    /// Returns true once any dissolve's m_fTime reaches 0.9, and false if there are none.
    /// </summary>
    bool Get_ExtraShaders_Dissolve()
    {
        for (int i = 0; i < dissolve.Length; i++)
        {
            if( dissolve[i].m_fTime >= 0.9 )
            {
                return true;
            }
        }


        return false;
    }
}
