/*
 * Tracks one player vehicle's run: its speed in km/h, energy, coins and near misses, with
 * behaviour set by the game type held in TCS_GameplayHandler. Update acts only once that handler
 * exists and reports the game as started. Free roam drains energy and pays over-speed coins,
 * highway mode adds near-miss checks and a combo timer, and arena mode does nothing in Update.
 * Pickups, dead zones and hard traffic hits come in through the physics callbacks and can end the
 * game through GameOver. Coins earned in the run are added to the saved PlayerPrefs total when the
 * component is disabled.
 */
using UnityEngine;

public class TCS_PlayerHandler : MonoBehaviour {

    Rigidbody rigid;
    public float speed = 0f;
    public int totalCoins = 0;
    public int overSpeedCoins = 0;
    /// <summary>
    /// Fractional running total behind overSpeedCoins. The int field holds this value rounded up.
    /// </summary>
    float overSpeedCoinsFloat = 0f;
    /// <summary>
    /// Name of the traffic car the left ray is currently touching. It stays null when no car is
    /// being passed.
    /// </summary>
    string currentTrafficCarNameLeft;
    string currentTrafficCarNameRight;
    internal int nearMisses = 0;
    internal int combo = 0;
    internal int maxCombo = 0;
    /// <summary>
    /// Seconds since the last near miss. Reaching 2 s resets combo.
    /// </summary>
    float comboTime = 0f;
    public float totalEnergy = 100f;
    public float energyConsumption = 2f;

    void Awake ()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void OnEnable ()
    {
        // Puts the vehicle back on the ground each time it is enabled, before any physics acts on
        // it.
        CheckGroundGap ();
    }

    void Update ()
    {
        if (TCS_GameplayHandler.Instance == null)
            return;

        if (!TCS_GameplayHandler.Instance.gameStarted)
            return;

        // Velocity is in m/s, so multiplying by 3.6 gives km/h; 20 m/s reads as 72.
        speed = rigid.velocity.magnitude * 3.6f;

        switch (TCS_GameplayHandler.Instance._gameType)
        {
            case TCS_GameplayHandler.GameType.freeRoamMode:

                EnergyConsumption ();

                // Coins control.
                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed)
                {
                    // Adds 10 coins per second while at or above the threshold. After 0.25 s the
                    // float is 2.5, so overSpeedCoins shows 3.
                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);
                }
                else
                {
                    // Dropping below the threshold banks the pending coins once and shows them,
                    // then resets both counters for the next streak.
                    if (overSpeedCoins != 0)
                    {
                        totalCoins += overSpeedCoins;
						TCS_Viewport.Instance.ShowPoints (overSpeedCoins);
                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;
                    }
                }

                break;

            case TCS_GameplayHandler.GameType.highwayMode:

                EnergyConsumption ();
                CheckNearMiss ();

                // Coins control.
                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed)
                {
                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);
                }
                else
                {
                    if (overSpeedCoins != 0)
                    {
                        totalCoins += overSpeedCoins;
						TCS_Viewport.Instance.ShowPoints (overSpeedCoins);
                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;
                    }
                }

                comboTime += Time.deltaTime;
                if (comboTime >= 2f)
                    combo = 0;

                break;
                
            case TCS_GameplayHandler.GameType.arenaMode:

                break;
        }
    }

    void EnergyConsumption()
    {
        // Lerp clamps its t to 0..1, so the drain grows with speed up to 60 km/h and stays flat
        // above it. At the default rate of 2, a car at 30 km/h uses 1 energy per second, and a car
        // at 60 km/h or faster uses 2, so 100 energy lasts 50 s.
        totalEnergy -= Time.deltaTime * energyConsumption * Mathf.Lerp(0, 1, (speed / 60));

        // Running out of energy banks the pending over-speed coins before the controller and
        // engine are stopped and the game ends.
        if (totalEnergy < 0)
        {
            totalCoins += overSpeedCoins;
            overSpeedCoins = 0;
            overSpeedCoinsFloat = 0f;
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.OutOfBattery);
        }

        // The clamp also caps the +33 battery pickups at 100.
        totalEnergy = Mathf.Clamp(totalEnergy, 0, 100);
    }

    void OnTriggerEnter (Collider col)
    {
        // Without a gameplay handler, pickups are still collected. With one, they count only after
        // the game has started.
        if (TCS_GameplayHandler.Instance)
        {
            if (!TCS_GameplayHandler.Instance.gameStarted)
                return;
        }

        if (col.CompareTag("TwentyFiveCoins"))
        {
            totalCoins += 25;
			TCS_Viewport.Instance.ShowPoints (25);
			// The pickup is deactivated so that it cannot trigger again.
			col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("FiftyCoins"))
        {
            totalCoins += 50;
			TCS_Viewport.Instance.ShowPoints (50);
			col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("HundredCoins"))
        {
            totalCoins += 100;
			TCS_Viewport.Instance.ShowPoints (100);
			col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("FiveHundredCoins"))
        {
            totalCoins += 500;
			TCS_Viewport.Instance.ShowPoints (500);
			col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("Battery"))
        {
            totalEnergy += 33;
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.energyBuzz.ToString(), 0f, 0f, 1f, TCS_Properties.Instance.energyBuzz, false, true, true);
        }

        // Ends the game right away with the GameOver state; no coins are banked here.
        if (col.CompareTag("DeadZone"))
        {
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver);
        }
        
        // Pays 5000 coins, then ends the game with the Win state.
        if(col.CompareTag("MagicBox"))
        {
            totalCoins += 5000;
            TCS_Viewport.Instance.ShowPoints(5000);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.Win);
        }
    }

    void CheckNearMiss ()
    {
        // Draws the two near-miss rays in the editor view only. They match the 1.25-unit side rays
        // cast below.
        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), -transform.right * 1.25f, Color.white);
        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), transform.right * 1.25f, Color.white);

        RaycastHit hit;

        // While the left ray hits a non-trigger collider on the configured traffic layer, that
        // car's name is stored. A near miss is counted only on the first frame the ray stops
        // hitting after that.
        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), -transform.right, out hit, 1.25f) && !hit.collider.isTrigger)
        {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer))
            {
                currentTrafficCarNameLeft = hit.transform.name;
            }
        }
        else
        {
            // A near miss needs a stored name and a speed above the threshold; otherwise the name
            // is simply cleared. Each near miss raises combo and resets the 2 s timer.
            if (currentTrafficCarNameLeft != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed)
            {
                nearMisses++;
                combo++;
                comboTime = 0f;

                if (maxCombo <= combo)
                    maxCombo = combo;

                RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);

                // Pays 100 times combo divided by 1.5, held between 1 and 20. Combo 1 gives 0.67,
                // raised to 1, so 100; combo 3 gives 200; combo 30 and above gives 2000.
                TCS_Viewport.Instance.ShowPoints((int)(100 * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
                totalCoins += (int)(100 * Mathf.Clamp(combo / 1.5f, 1f, 20f));
                currentTrafficCarNameLeft = null;
            }
            else
            {
                currentTrafficCarNameLeft = null;
            }
        }

        // Same steps as the left side, using the right ray and its own stored name, so cars on
        // both sides can count in the same frame.
        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), transform.right, out hit, 1.25f) && !hit.collider.isTrigger)
        {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer))
            {
                currentTrafficCarNameRight = hit.transform.name;
            }
        }
        else
        {
            if (currentTrafficCarNameRight != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed)
            {
                nearMisses++;
                combo++;
                comboTime = 0f;

                if (maxCombo <= combo)
                    maxCombo = combo;

                RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);

                TCS_Viewport.Instance.ShowPoints((int)(100 * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
                totalCoins += (int)(100 * Mathf.Clamp(combo / 1.5f, 1f, 20f));
                currentTrafficCarNameRight = null;
            }
            else
            {
                currentTrafficCarNameRight = null;
            }
        }
    }

    void OnDisable ()
    {
        // Adds this run's coins to the saved total each time the component is disabled.
        int currentCoins = PlayerPrefs.GetInt("PlayerCoins");
        PlayerPrefs.SetInt("PlayerCoins", currentCoins + totalCoins);
    }

    void OnCollisionEnter(Collision col)
    {
        // Ignores impacts with a relative speed below 10 m/s.
        if (col.relativeVelocity.magnitude < 10f)
            return;

        if (TCS_GameplayHandler.Instance)
        {
            if (!TCS_GameplayHandler.Instance.gameStarted)
                return;
        }

        if (TCS_GameplayHandler.Instance)
        {
            if (TCS_GameplayHandler.Instance._gameType == TCS_GameplayHandler.GameType.highwayMode)
            {
                // In highway mode, a hard hit on the layer named "TrafficCar" banks the pending
                // coins and ends the game. This layer name is written in the code, not taken from
                // TCS_Properties.
                if (col.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
                {
                    totalCoins += overSpeedCoins;
                    overSpeedCoins = 0;
                    overSpeedCoinsFloat = 0f;
                    gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
                    gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
                    TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver);
                }
            }
        }
    }
    
    void CheckGroundGap ()
    {
        // Uses the first WheelCollider found on this object or its children as the reference
        // wheel.
        WheelCollider wh = GetComponentInChildren<WheelCollider>();

        // The vertical distance between the body and the wheel, keeping only the y values.
        float currentGap = Vector3.Distance(new Vector3(0, transform.position.y, 0), new Vector3(0, wh.transform.position.y, 0));

        RaycastHit hit;
        // Lifts the body so the wheel rests on the ground hit within 10 units below. For example,
        // ground at 0, gap 0.5, radius 0.35 and suspension 0.2 give y = 0.95. If the ray hits
        // nothing, the position stays the same.
        if (Physics.Raycast(wh.transform.position, -Vector3.up, out hit, 10f))
            transform.position = new Vector3 (transform.position.x, hit.point.y + currentGap + wh.radius + wh.suspensionDistance / 2, transform.position.z);
    }
}
