/*
 * Holds game-wide settings and scene references in static fields so any script can reach them
 * through the class. The static constructor sets fixed colors, masks, timings and flags. OnEnable
 * then copies the Inspector-assigned instance fields into their static twins and sets docked and
 * space from the loaded level's name, so the statics point at whichever instance was enabled last.
 * The static helpers rely on that: the dialog spawners need guiCamera, the logging helpers need
 * console, the sound helpers need thisAudioSource, and FadeToLevel uses targetCamera and fader
 * when they are set.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ProjectInfo : MonoBehaviour
{
    public static Color provenanceColor;
    
    public static Color providenceColor;
    
    public static Color astrelColor;
    
    public static int visibleObjectMask;
    
    public static int weaponObjectMask;
    
    public static float aiPollingSpeed;
    
    public static bool debug;
    
    /// <summary>
    /// This instance field is set in the Inspector, and OnEnable copies it into the static
    /// playerFaction.
    /// </summary>
    public Faction faction;
    
    public static Faction playerFaction;
    
    public static float doubleclickSpeed;
    
    /// <summary>
    /// Each instance field ending in Object, Obj or Objects is copied by OnEnable into the matching
    /// static field. Those statics stay null until some instance has been enabled.
    /// </summary>
    public Selector selectorObject;
    
    public TargetCamera targetCameraObject;
    
    public Camera guiCameraObject;
    
    public Camera mapCameraObject;
    
    public ShipyardShelf shipyardShelfObject;
    
    public GameObject shipExplosionObject;
    
    public Console consoleObject;
    
    public FadeGUITexture faderObject;
    
    public TimeButton timeButtons;
    
    public static TimeButton timeButton;
    
    public static Console console;
    
    public static GameObject shipExplosion;
    
    /// <summary>
    /// Both flags start true from the static constructor and are recomputed from the level name on
    /// each OnEnable.
    /// </summary>
    public static bool docked;
    
    public static bool space;
    
    public static string date;
    
    public static Selector selector;
    
    public static TargetCamera targetCamera;
    
    public static Camera guiCamera;
    
    public static Camera mapCamera;
    
    public static ShipyardShelf shipyardShelf;
    
    public static FadeGUITexture fader;
    
    public AudioSource thisAudioSourceObject;
    
    public static AudioSource thisAudioSource;
    
    public AudioClip audioConfirmObject;
    
    public AudioClip audioCancelObject;
    
    public AudioClip audioEnterObject;
    
    public AudioClip audioPowerDownObj;
    
    public AudioClip audioPowerUpObj;
    
    public static AudioClip audioConfirm;
    
    public static AudioClip audioCancel;
    
    public static AudioClip audioEnter;
    
    public static AudioClip audioPowerDown;
    
    public static AudioClip audioPowerUp;
    
    public Material solidMaterial;
    
    public Material transparentMaterial;
    
    public static Material solid;
    
    public static Material transparent;
    
    /// <summary>
    /// Runs once before the class is first used. These values live in static fields, so loading
    /// another level does not reset them.
    /// </summary>
    static ProjectInfo()
    {
        ProjectInfo.provenanceColor = new Color(1f, 0.38f, 0.39f, 1f);
        // Providence and astrel are given the same blue.
        ProjectInfo.providenceColor = new Color(0.45f, 0.73f, 0.97f, 1f);
        ProjectInfo.astrelColor = new Color(0.45f, 0.73f, 0.97f, 1f);
        ProjectInfo.visibleObjectMask = -43269;
        ProjectInfo.weaponObjectMask = 16896;
        ProjectInfo.aiPollingSpeed = 1f;
        ProjectInfo.doubleclickSpeed = 0.5f;
        ProjectInfo.docked = true;
        ProjectInfo.space = true;
        ProjectInfo.date = "12/06/53";
    }
    
    /// <summary>
    /// Every enable overwrites all these statics, including setting null for any instance field
    /// left unassigned.
    /// </summary>
    public virtual void OnEnable()
    {
        ProjectInfo.selector = this.selectorObject;
        ProjectInfo.targetCamera = this.targetCameraObject;
        ProjectInfo.guiCamera = this.guiCameraObject;
        ProjectInfo.mapCamera = this.mapCameraObject;
        ProjectInfo.fader = this.faderObject;
        ProjectInfo.shipExplosion = this.shipExplosionObject;
        ProjectInfo.shipyardShelf = this.shipyardShelfObject;
        ProjectInfo.console = this.consoleObject;
        ProjectInfo.timeButton = this.timeButtons;
        ProjectInfo.playerFaction = this.faction;
        // Logs the player faction together with the current game time, joined into one string by
        // the runtime's addition.
        print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player faction has been set to ", ProjectInfo.playerFaction), " "), Time.time));
        // A level name starting with "shipyard" sets docked, and one starting with "space" sets
        // space. The comparison is case-sensitive.
        ProjectInfo.docked = Application.loadedLevelName.StartsWith("shipyard");
        ProjectInfo.space = Application.loadedLevelName.StartsWith("space");
        ProjectInfo.solid = this.solidMaterial;
        ProjectInfo.transparent = this.transparentMaterial;
        ProjectInfo.thisAudioSource = this.thisAudioSourceObject;
        ProjectInfo.audioPowerUp = this.audioPowerUpObj;
        ProjectInfo.audioPowerDown = this.audioPowerDownObj;
        ProjectInfo.audioEnter = this.audioEnterObject;
        ProjectInfo.audioConfirm = this.audioConfirmObject;
        ProjectInfo.audioCancel = this.audioCancelObject;
    }
    
    /// <summary>
    /// Returns the alpha of the hit object's main texture at the hit's UV coordinate, or 1 when the
    /// main texture is not exactly a Texture2D.
    /// </summary>
    public static float CheckHit(RaycastHit hit)
    {
        float alpha;
        object mainTexture = hit.transform.renderer.sharedMaterial.mainTexture;
        // The exact type is compared, so subclasses of Texture2D, and no texture at all, also fall to
        // the 1 branch.
        if ( mainTexture != null && (RuntimeServices.EqualityOperator(mainTexture.GetType(), typeof(Texture2D))) )
        {
            Texture2D texture = (Texture2D)RuntimeServices.Coerce(hit.transform.renderer.sharedMaterial.mainTexture, typeof(Texture2D));
            Vector2 pixelUV = hit.textureCoord;
            // UV times texture size gives the pixel, so u 0.25 on a 256-wide texture gives x 64.
            // The checked context turns an out-of-range product into an OverflowException instead
            // of a wrapped value.
            int x = checked((int)(pixelUV.x * texture.width));
            int y = checked((int)(pixelUV.y * texture.height));
            // A u of exactly 1 yields x equal to the width, which GetPixel resolves according to
            // the texture's wrap mode.
            alpha = texture.GetPixel(x, y).a;
        }
        else
        {
            alpha = 1f;
        }
        return alpha;
    }
    
    public static SpawnDialog SpawnYesNoDialog(string title, GameObject spawnerObject, string method, bool levelIndependent)
    {
        // Each spawner loads the msgwindow prefab from Resources and places it at the centre of
        // the GUI camera's view, 3 units in front of the camera. It then hands the call to the
        // prefab's SpawnDialog component, so guiCamera must already have been set by OnEnable.
        GameObject targetMsgWindow = (GameObject)Instantiate(Resources.Load("msgwindow"), guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f)), Quaternion.identity);
        SpawnDialog spawnScript = targetMsgWindow.GetComponent(typeof(SpawnDialog)) as SpawnDialog;
        spawnScript.SpawnYesNo(title, spawnerObject, method, levelIndependent);
        return spawnScript;
    }
    
    public static SpawnDialog SpawnInputDialog(string title, GameObject spawnerObject, string method, string defaultText)
    {
        // Same placement as above, but the dialog takes text input and is prefilled with
        // defaultText.
        GameObject targetMsgWindow = (GameObject)Instantiate(Resources.Load("msgwindow"), guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f)), Quaternion.identity);
        SpawnDialog spawnScript = targetMsgWindow.GetComponent(typeof(SpawnDialog)) as SpawnDialog;
        spawnScript.SpawnInputDialog(title, spawnerObject, method, defaultText);
        return spawnScript;
    }
    
    public static SpawnDialog SpawnInfoDialog(GameObject target)
    {
        // This overload describes a given object, and the next one takes a name instead.
        GameObject targetMsgWindow = (GameObject)Instantiate(Resources.Load("msgwindow"), guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f)), Quaternion.identity);
        SpawnDialog spawnScript = targetMsgWindow.GetComponent(typeof(SpawnDialog)) as SpawnDialog;
        spawnScript.SpawnInfoDialog(target);
        return spawnScript;
    }
    
    public static SpawnDialog SpawnInfoDialog(string targetName)
    {
        GameObject targetMsgWindow = (GameObject)Instantiate(Resources.Load("msgwindow"), guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f)), Quaternion.identity);
        SpawnDialog spawnScript = targetMsgWindow.GetComponent(typeof(SpawnDialog)) as SpawnDialog;
        spawnScript.SpawnInfoDialog(targetName);
        return spawnScript;
    }
    
    public static SpawnDialog SpawnEventDialog(string title, GameObject spawnerObject, string method, bool useMethodNameInsteadOfTitle)
    {
        // Same placement as above, passing the title, the object, the method name and the title
        // flag on to SpawnEventDialog.
        GameObject targetMsgWindow = (GameObject)Instantiate(Resources.Load("msgwindow"), guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f)), Quaternion.identity);
        SpawnDialog spawnScript = targetMsgWindow.GetComponent(typeof(SpawnDialog)) as SpawnDialog;
        spawnScript.SpawnEventDialog(title, spawnerObject, method, useMethodNameInsteadOfTitle);
        return spawnScript;
    }
    
    /// <summary>
    /// These three helpers forward to the console set in OnEnable and need it to be non-null.
    /// </summary>
    public static void Log(string message)
    {
        console.Log(message);
    }
    
    public static void NewObjective(string message)
    {
        console.NewObjective(message);
    }
    
    public static void ClearObjective()
    {
        console.ClearObjective();
    }
    
    /// <summary>
    /// Maps a faction name to its color, case-sensitively. Rebels reuse the provenance color, and
    /// any other name, including null, gets default(Color), which is transparent black.
    /// </summary>
    public static Color GetFactionColor(string faction)
    {
        Color noColor = default(Color);
        Color color;
        if ( (faction == "provenance") )
        {
            color = ProjectInfo.provenanceColor;
        }
        else
        {
            if ( (faction == "providence") )
            {
                color = ProjectInfo.providenceColor;
            }
            else
            {
                if ( (faction == "rebels") )
                {
                    color = ProjectInfo.provenanceColor;
                }
                else
                {
                    if ( (faction == "astrel") )
                    {
                        color = ProjectInfo.astrelColor;
                    }
                    else
                    {
                        color = noColor;
                    }
                }
            }
        }
        return color;
    }
    
    /// <summary>
    /// Clears the objective, resets the time scale to 1, and calls the target camera's OnDisable
    /// directly. It then fades in and loads the level. The load only happens through the fader, so
    /// without a fader this method performs only the reset steps.
    /// </summary>
    public static void FadeToLevel(string level)
    {
        ProjectInfo.ClearObjective();
        ProjectInfo.SetTimeScale(1);
        if ( (ProjectInfo.targetCamera))
        {
            ProjectInfo.targetCamera.OnDisable();
        }
        if ( (ProjectInfo.fader))
        {
            // The coroutine runs on the fader's own MonoBehaviour, because this static method has
            // no instance to run it on.
            ProjectInfo.fader.StartCoroutine_Auto(ProjectInfo.fader.FadeInAndLoad(level));
        }
    }
    
    /// <summary>
    /// Without a time button, this sets Time.timeScale directly and warns for speeds above 1, since
    /// fixedDeltaTime is left unchanged. With a time button, the static TimeButton.ChangeState
    /// takes over.
    /// </summary>
    public static void SetTimeScale(int state)
    {
        if ( !ProjectInfo.timeButton )
        {
            Time.timeScale = state;
            if ( (state > 1) )
            {
                print("warning... setting timescale without fixedDeltaTime");
            }
        }
        else
        {
            TimeButton.ChangeState(state);
        }
    }
    
    /// <summary>
    /// Must be started as a coroutine by a MonoBehaviour. After 10 seconds of scaled time, it
    /// destroys the main camera's object and the object of every DontDestroyMe, so none of them
    /// carries over, and then loads the title level.
    /// </summary>
    public static IEnumerator EndGame()
    {
        yield return new WaitForSeconds(10f);
        Destroy(Camera.main.gameObject);
        System.Collections.IEnumerator persistentObjects = UnityRuntimeServices.GetEnumerator(FindObjectsOfType(typeof(DontDestroyMe)));
        while ( persistentObjects.MoveNext() )
        {
            Component persistentObject = (Component)RuntimeServices.Coerce(persistentObjects.Current, typeof(Component));
            Destroy(persistentObject.gameObject);
            UnityRuntimeServices.Update(persistentObjects, persistentObject);
        }
        Application.LoadLevel("title");
    }
    
    public static void PlayConfirmation()
    {
        // Each play helper swaps the clip on the one shared audio source before playing, so a new
        // sound cuts off any sound still playing from that source.
        ProjectInfo.thisAudioSource.clip = ProjectInfo.audioConfirm;
        ProjectInfo.thisAudioSource.Play();
    }
    
    public static void PlayCancelation()
    {
        ProjectInfo.thisAudioSource.clip = ProjectInfo.audioCancel;
        ProjectInfo.thisAudioSource.Play();
    }
    
    public static void PlayEnter()
    {
        ProjectInfo.thisAudioSource.clip = ProjectInfo.audioEnter;
        ProjectInfo.thisAudioSource.Play();
    }
    
    public static void PlayPowerDown()
    {
        ProjectInfo.thisAudioSource.clip = ProjectInfo.audioPowerDown;
        ProjectInfo.thisAudioSource.Play();
    }
    
    public static void PlayPowerUp()
    {
        ProjectInfo.thisAudioSource.clip = ProjectInfo.audioPowerUp;
        ProjectInfo.thisAudioSource.Play();
    }
    
    public virtual void Main()
    {
    }
}
