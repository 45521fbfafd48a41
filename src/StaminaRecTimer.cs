/*
 * Counts down stamina recovery, adding one point through DBManager each time a CYCLE_TIME deadline
 * passes while the timer runs and stamina is not full. The instance is created on first access and
 * survives scene loads. Run and Pause carry the remaining time across pauses. The first Run, and
 * each resume from application pause, credits points earned while the game was inactive, using
 * DBManager's timestamp interval.
 */
using UnityEngine;

public class StaminaRecTimer : MonoBehaviour {
    /// <summary>
    /// These flags are static, so they persist even if the instance is destroyed, while the
    /// deadline and remaining-time fields belong to the instance.
    /// </summary>
    static bool __init;
    static bool __isRunning;
    float __nextRecoveryTime;

    float _remainingTime;

    int CYCLE_TIME = Constants.staminaCooldown;

    static StaminaRecTimer __instance = null;
    public static StaminaRecTimer Instance {
        get {
            if (!__instance) {
                GameObject timerObject = new GameObject("Stamina Recovery Timer");
                __instance = timerObject.AddComponent<StaminaRecTimer>();
                DontDestroyOnLoad(timerObject);
            }
            return __instance;
        }
    }

    public void Run() {
        if (__isRunning) { // avoids wait time reset
            return;
        }

        __isRunning = true;
        if (__init) {
            __nextRecoveryTime = Time.time + _remainingTime;
        } else {
            __nextRecoveryTime = Time.time + CYCLE_TIME; // reset on game start, no energy lost during TURN OFF
            // Runs after __isRunning is set because HandleInactiveStaminaRecovery returns early
            // when not running; when stamina is not full, it replaces the deadline just set.
            HandleInactiveStaminaRecovery();
            __init = true;
        }
    }

    public void Pause() {
        __isRunning = false;
        // Truncates to whole seconds; for example, 12.8 s left resumes as 12 s.
        _remainingTime = (int)(__nextRecoveryTime - Time.time);
    }

    public string GetFormattedTime() {
        int secondsLeft = (int)(__nextRecoveryTime - Time.time);

        if (secondsLeft <= 0) { return string.Empty; }

        // For example, 125 seconds left formats as "02:05".
        return string.Format("{0:D2}:{1:D2}", secondsLeft / 60, secondsLeft % 60);
    }

    void Update() {
        if (DBManager.Instance.IsStaminaFull()) {
            // While stamina is full the deadline keeps moving forward, so a full cycle counts from
            // the moment stamina drops below full.
            __nextRecoveryTime = Time.time + CYCLE_TIME;
            return;
        }

        if (!__isRunning) {
            return;
        }

        int secondsLeft = (int)(__nextRecoveryTime - Time.time);
        if (secondsLeft <= 0) {
            secondsLeft = 0;
            // The next point is due one cycle after this deadline, whether the frame came before
            // it (secondsLeft is truncated) or after it: if the deadline passed 2 s ago with a 300 s
            // cycle, the next point comes in 298 s.
            __nextRecoveryTime += CYCLE_TIME;
            DBManager.Instance.AddStamina(1);
        }
    }

    void OnApplicationPause(bool isPaused) {
        if (isPaused) { return; }
        HandleInactiveStaminaRecovery();
    }

    private void HandleInactiveStaminaRecovery() {
        if (!__isRunning) { return; }

        if (DBManager.Instance.IsStaminaFull()) {
            Debug.Log("[StaminaRecTimer] Stamina already full!");
            return;
        }

        float timeElapsedInSeconds = (float)DBManager.Instance.GetStaminaTimeStampInterval().TotalSeconds;
        // For example, 700 s elapsed with a 300 s cooldown adds 2 points and leaves 300 − 100 =
        // 200 s until the next one.
        int staminaToBeAdded = Mathf.FloorToInt(timeElapsedInSeconds / Constants.staminaCooldown);
        float remainingTime = Constants.staminaCooldown - (timeElapsedInSeconds % Constants.staminaCooldown);

        DBManager.Instance.AddStamina(staminaToBeAdded);
        __nextRecoveryTime = Time.time + remainingTime;
    }

}
