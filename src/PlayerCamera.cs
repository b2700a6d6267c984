/*
 * Keeps the camera on the player but clamps it to a small window around the centre of the room
 * cell the player is in, on a 17 by 11 grid that matches MapGenerator's default room spacing.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    public GameObject player;
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        // Rounds to the nearest multiple of 17: x = 20 gives floor(28.5 / 17) * 17 = 17, so the
        // camera x stays between 12.7 and 21.3.
        var xCameraClampLower = (Mathf.Floor((player.transform.position.x + 17f / 2) / 17) * 17) - 4.3;
        var xCameraClampUpper = (Mathf.Floor((player.transform.position.x + 17f / 2) / 17) * 17) + 4.3;

        var yCameraClampLower = (Mathf.Floor((player.transform.position.y + 11f / 2) / 11) * 11) - 0.7;
        var yCameraClampUpper = (Mathf.Floor((player.transform.position.y + 11f / 2) / 11) * 11) + 1.7;

        transform.position = new Vector3(Mathf.Min((float)xCameraClampUpper, Mathf.Max((float)xCameraClampLower, player.transform.position.x)), Mathf.Min((float)yCameraClampUpper, Mathf.Max((float)yCameraClampLower, player.transform.position.y)), transform.position.z);
    }
}
