/*
 * Tilts the puszka transform while the left mouse button is held and, once tilted far enough,
 * pours oil into GlobalData.carOilLevel and carOilCondition with sound and particles. power rises
 * or falls one unit per second within 0..1 and also blends the tilt from the rest rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class PuszkaWlewOleju : MonoBehaviour
{
    public float power;
    public Transform puszka;
    public ParticleSystem emit;
    public ParticleSystem emitFull;
    private Quaternion fromRotation;

    public virtual void Awake()
    {
        // The rest rotation must be captured before Update blends from it.
        fromRotation = puszka.localRotation;
    }

    public virtual void Update()
    {
        if (Input.GetMouseButton(0))
            power += Time.deltaTime;
        else
            power -= Time.deltaTime;

        power = Mathf.Clamp01(power);

        var toRotation = new Quaternion();

        // The tilt target is -40 degrees around z when the level is under 0.4, and -20 otherwise.
        if (GlobalData.carOilLevel < (0.4f))
        {
            toRotation = fromRotation * Quaternion.Euler(new Vector3(0, 0, -40));
        }
        else
        {
            toRotation = fromRotation * Quaternion.Euler(new Vector3(0, 0, -20));
        }


        // Pouring starts above 0.4, which is 0.4 seconds of holding from rest.
        if (power > 0.4f)
        {
            if (audio.isPlaying == false)
                audio.Play();

            emit.enableEmission = true;

            // A level below 0.05 sets the condition to 1 before this frame's pour is added.
            if (GlobalData.carOilLevel < (0.05f))
            {
                GlobalData.carOilCondition = 1;
            }
            // Below 0.4 the level rises 0.1 per second (about 4 seconds from empty to 0.4) and the
            // condition rises 0.05 per second. Above 0.4 the rates are 0.06 and 0.003.
            if (GlobalData.carOilLevel < (0.4f))
            {
                GlobalData.carOilLevel += Time.deltaTime * 0.1f;
                if (GlobalData.carOilLevel < 1)
                    GlobalData.carOilCondition += Time.deltaTime * 0.05f;

                emit.emissionRate = 300;
            }
            else
            {
                GlobalData.carOilLevel += Time.deltaTime * 0.06f;
                if (GlobalData.carOilLevel < 1)
                    GlobalData.carOilCondition += Time.deltaTime * 0.003f;

                emit.emissionRate = 100;
            }

            GlobalData.carOilCondition = Mathf.Clamp01(GlobalData.carOilCondition);
            GlobalData.carOilLevel = Mathf.Clamp01(GlobalData.carOilLevel);

            // The full-spill effect starts only once the clamped level is exactly 1.
            if (GlobalData.carOilLevel == 1)
                emitFull.enableEmission = true;
        }
        else
        {
            audio.Pause();
            emit.enableEmission = false;
            emitFull.enableEmission = false;
        }

        puszka.localRotation = Quaternion.Lerp(puszka.localRotation, Quaternion.Lerp(fromRotation, toRotation, power), Time.deltaTime * 10);
    }

    public virtual void Main() { }
}
