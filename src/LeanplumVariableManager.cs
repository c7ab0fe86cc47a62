/*
 * Holds gameplay and rating settings that can be tuned remotely through Leanplum, each with a
 * built-in default. The first instance becomes the shared singleton and survives scene loads. Init
 * creates every variable and subscribes to Leanplum.Started so the splash moves on to the title
 * scene; only then does it start Leanplum. Other code reads the settings through each wrapper's
 * Value.
 */
using UnityEngine;
using LeanplumSDK;

public class LeanplumVariableManager : MonoBehaviour {
    /// <summary>
    /// These strings are the remote variable names, so changing one makes the game read a variable
    /// stored under a different name.
    /// </summary>
    public const string NAME_MAX_HEALTH = "maxHealth";
    public const string NAME_INITIAL_HEALTH = "initialHealth";
    public const string NAME_WALL_OPEN_MIN = "wallOpenMsMin";
    public const string NAME_WALL_OPEN_MAX = "wallOpenMsMax";
    public const string NAME_CPU_REACTION_TIMES = "cpuReactionTimes";
    public const string NAME_SHIELD_BLOCK_MIN = "shieldBlockMsMin";
    public const string NAME_SHIELD_BLOCK_MAX = "shieldBlockMsMax";
    public const string NAME_INTRODUCE_SHIELD_KILL_COUNT = "introduceShieldKillCount";
    public const string NAME_INTRODUCE_RESURRECT_KILL_COUNT = "introduceResurrectKillCount";
    public const string NAME_SHIELD_PROBABILITY = "shieldProbability";
    public const string NAME_RESURRECT_PROBABILITY = "resurrectProbability";
    public const string NAME_ELO_K = "eloK";
    public const string NAME_ELO_D = "eloD";
    public const string NAME_ELO_RATING_LEVELS = "eloRatingLevels";

    /// <summary>
    /// All variable fields stay null until Init runs, so reading Value earlier throws a
    /// NullReferenceException.
    /// </summary>
    public LeanplumVariable<int> MaxHealth;
    public LeanplumVariable<int> InitialHealth;
    public LeanplumVariable<int> WallOpenMin;
    public LeanplumVariable<int> WallOpenMax;
    public LeanplumVariable<float[]> CpuReactionTimes;
    public LeanplumVariable<float> ShieldBlockMin;
    public LeanplumVariable<float> ShieldBlockMax;
    public LeanplumVariable<int> IntroduceShieldKillCount;
    public LeanplumVariable<int> IntroduceResurrectKillCount;
    public LeanplumVariable<float> ShieldProbability;
    public LeanplumVariable<float> ResurrectProbability;
    public LeanplumVariable<int> EloK;
    public LeanplumVariable<int> EloD;
    public LeanplumVariable<int[]> EloRatingLevels;

    private static LeanplumVariableManager instance = null;
    public static LeanplumVariableManager Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// DontDestroyOnLoad is called on every instance, including a duplicate that did not become
    /// Instance.
    /// </summary>
    public void Awake() {
        if(!instance) {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Meant to run once; calling it again adds a second Started handler, so the title scene would
    /// be requested twice.
    /// </summary>
    public void Init() {
        MaxHealth = new LeanplumVariable<int>(NAME_MAX_HEALTH, 2);
        InitialHealth = new LeanplumVariable<int>(NAME_INITIAL_HEALTH, 1);
        // The defaults keep each minimum below its maximum: 2500 < 5000 here and 500 < 800 for the
        // shield block range.
        WallOpenMin = new LeanplumVariable<int>(NAME_WALL_OPEN_MIN, 2500);
        WallOpenMax = new LeanplumVariable<int>(NAME_WALL_OPEN_MAX, 5000);
        ShieldBlockMin = new LeanplumVariable<float>(NAME_SHIELD_BLOCK_MIN, 500);
        ShieldBlockMax = new LeanplumVariable<float>(NAME_SHIELD_BLOCK_MAX, 800);
        IntroduceShieldKillCount = new LeanplumVariable<int>(NAME_INTRODUCE_SHIELD_KILL_COUNT, 3);
        IntroduceResurrectKillCount = new LeanplumVariable<int>(NAME_INTRODUCE_RESURRECT_KILL_COUNT, 7);
        // Both probability defaults lie between 0 and 1.
        ShieldProbability = new LeanplumVariable<float>(NAME_SHIELD_PROBABILITY, 0.4f);
        ResurrectProbability = new LeanplumVariable<float>(NAME_RESURRECT_PROBABILITY, 0.2f);
        EloK = new LeanplumVariable<int>(NAME_ELO_K, 32);
        EloD = new LeanplumVariable<int>(NAME_ELO_D, 200);
        // Default level thresholds: 20 strictly ascending values starting at 0.
        EloRatingLevels = new LeanplumVariable<int[]>(NAME_ELO_RATING_LEVELS, new int[] {
             0, 16, 48, 80, 112, 160, 208, 256, 304, 352, 416, 480, 544, 608, 688, 768, 864, 960, 1056, 1168
        });

        // Default CPU reaction time table, passed as one flat float array.
        CpuReactionTimes = new LeanplumVariable<float[]>(NAME_CPU_REACTION_TIMES, new float[] {
            600, 800,
            600, 800, 
            600, 800, 
            600, 800, 
            500, 700,
            500, 700, 
            500, 700, 
            500, 700, 
            450, 600,
            450, 600, 
            450, 600, 
            450, 600, 
            450, 600, 
            450, 600, 
            450, 600, 
            450, 600, 
            430, 550,
            430, 550, 
            430, 550, 
            430, 550, 
            430, 550, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            430, 530, 
            420, 500,
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            420, 500, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            400, 480, 
            380, 450,
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            380, 450, 
            350, 450,
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 450, 
            350, 430,
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 430, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400, 
            350, 400,
        });

        // The handler ignores the success flag, so the title scene loads whether or not Leanplum
        // started successfully.
        Leanplum.Started += delegate(bool success) {
            Splash.Instance.ToTitleScene();
        };

        // Started is subscribed before Start is called, so even a start that completes immediately
        // still reaches the handler. All variables are defined before this point as well.
        Leanplum.Start();
    }

    /// <summary>
    /// Thin wrapper over Leanplum's Var&lt;T&gt;: the constructor defines the variable under the
    /// given name with the given default, and Value reads its current value.
    /// </summary>
    public class LeanplumVariable<T> {
        Var<T> variable;

        public LeanplumVariable(string name, T defaultValue) {
            variable = Var<T>.Define<T>(name, defaultValue);
        }

        /// <summary>
        /// Reads the underlying variable on every access, so later reads see a value delivered
        /// after start, with no caching here.
        /// </summary>
        public T Value {
            get {
                return variable.Value;
            }
        }
    }
}
