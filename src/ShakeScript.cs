/*
 * Detects phone shakes from the accelerometer's y axis and builds up the bubbles effect. Every
 * half second, y is compared with the baseline from the previous check. A change of 0.7 or more
 * counts as a shake, which raises particle emission and speed until emission reaches 100 and then
 * calls CanManager and FridgeScript.
 */
using UnityEngine;

public class ShakeScript : MonoBehaviour
{
    public int shakeCount;
    public GameObject bubbles;
    [HideInInspector]
    public bool shaken;
    private Vector3 accelerationDirection = Vector3.zero;
    private Vector3 startAcceleration = Vector3.zero;
    private bool accelerationEnabled = true;

    void Start()
    {
        ResetStartAcceleration();
    }

    private void ResetStartAcceleration()
    {
        startAcceleration = accelerationDirection;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        accelerationDirection.x = Input.acceleration.x;
        accelerationDirection.y = Input.acceleration.y;

        // Readings above the small threshold are normalized, so (0.3, 0.4), with squared length
        // 0.25, becomes (0.6, 0.8); tiny readings stay raw.
        if (accelerationDirection.sqrMagnitude > 0.005)
        {
            accelerationDirection.Normalize();
        }


        // The IsInvoking guard keeps a single repeating schedule even though it is checked every
        // frame.
        if (!IsInvoking("DetectAccleration"))
        {
            InvokeRepeating("DetectAccleration", 0.49f, 0.5f);
        }
    }

    public void CancelAccelerationDetection()
    {
        accelerationEnabled = false;
    }

    public void EnableAccelerationDetection()
    {
        accelerationEnabled = true;
    }


    private void DetectAccleration()
    {
        if (accelerationEnabled)
        {
            // For example, baseline 0.1 and current 0.85 give 0.85 ≥ 0.8, so that is a shake. The
            // else branch is the exact complement, so every check resets the baseline.
            if (accelerationDirection.y >= startAcceleration.y + 0.7 || accelerationDirection.y <= startAcceleration.y - 0.7)
            {
                ResetStartAcceleration();
                DeviceShaken();
            }
            else if (accelerationDirection.y < (startAcceleration.y + 0.7) && accelerationDirection.y > (startAcceleration.y - 0.7))
            {
                ResetStartAcceleration();
                NotShaken();
            }
        }
    }

    void DeviceShaken()
    {
        shaken = true;
        shakeCount++;

        // Emission grows by 15 per shake while below 100, so 90 becomes 105; later shakes take the
        // else branch.
        if (bubbles.GetComponent<ParticleSystem>().emissionRate < 100)
        {
            bubbles.GetComponent<ParticleSystem>().emissionRate += 15;
            bubbles.GetComponent<ParticleSystem>().startSpeed += 150;
        }
        else
        {
            GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>().GetBubbleZ();
            GameObject.FindGameObjectWithTag("CanFridge").GetComponent<FridgeScript>().CheckCans();
        }
    }

    void NotShaken()
    {
        shaken = false;
    }
}
