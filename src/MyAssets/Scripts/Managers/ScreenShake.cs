using UnityEngine;

// On the main camera. The shakes move the camera around where it is (an offset that is taken back each frame,
// so whoever else moves the camera keeps doing so); the zooms change its orthographic size and go back to the
// camera's size and place at the start when they are over.
public class ScreenShake : MonoBehaviour
{
    public float ShakeTime = 0.3f;
    public float ShakeAmount = 0.3f;
    public float LevelEndShakeAmount = 0.15f;
    public float BigBangZoomSize = 3f;
    public float ZoomToPlayerSize = 3f;
    public float ZoomSpeed = 2f;

    // The camera zooms in at the big bang, then back out
    [HideInInspector]
    public bool BigBangIn;
    // The camera zooms to the viking who won the game while that viking is there
    [HideInInspector]
    public bool ZoomToPlayer;

    private Camera cam;
    private bool shakeEnabled;
    private float shakeTimer;
    private bool levelEndShake;
    private Vector3 shakeOffset;
    private Vector3 restPosition;
    private float restSize;
    private bool returningToRest;

    // A short shake (explosions, hits, bosses); setting it again starts it over
    public bool ShakeEnabled
    {
        get { return shakeEnabled; }
        set
        {
            shakeEnabled = value;
            shakeTimer = 0f;
        }
    }

    void Start()
    {
        cam = GetComponent<Camera>();
        restPosition = transform.position;
        restSize = cam.orthographicSize;
    }

    // true: the camera shakes until the level end is settled; false: that shake stops
    public void StartLevelEndShake(bool flag)
    {
        levelEndShake = flag;
    }

    [RPC]
    void ScreenShakeEnabledRPC(bool flag, NetworkViewID viewId)
    {
        ShakeEnabled = flag;
    }

    void LateUpdate()
    {
        Vector3 basePosition = transform.position - shakeOffset;
        basePosition = Zoom(basePosition);

        float amount = 0f;
        if (levelEndShake)
        {
            amount = LevelEndShakeAmount;
        }
        if (shakeEnabled)
        {
            shakeTimer += Time.deltaTime;
            if (shakeTimer >= ShakeTime)
                shakeEnabled = false;
            else
                amount = Mathf.Max(amount, ShakeAmount);
        }

        shakeOffset = (amount > 0f) ? new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f) : Vector3.zero;
        transform.position = basePosition + shakeOffset;
    }

    Vector3 Zoom(Vector3 basePosition)
    {
        float zoomStep = Time.deltaTime * ZoomSpeed;
        GameObject winner = ZoomToPlayer ? GameWinnerViking() : null;

        if (ZoomToPlayer && winner == null)
        {
            ZoomToPlayer = false;
        }

        if (winner != null)
        {
            returningToRest = true;
            basePosition = Vector3.Lerp(basePosition, new Vector3(winner.transform.position.x, winner.transform.position.y, basePosition.z), zoomStep);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ZoomToPlayerSize, zoomStep);
        }
        else if (BigBangIn)
        {
            returningToRest = true;
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, BigBangZoomSize, zoomStep);
            if (Mathf.Abs(cam.orthographicSize - BigBangZoomSize) < 0.05f)
            {
                BigBangIn = false;
            }
        }
        else if (returningToRest)
        {
            Vector3 restPlace = new Vector3(restPosition.x, restPosition.y, basePosition.z);
            basePosition = Vector3.Lerp(basePosition, restPlace, zoomStep);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, restSize, zoomStep);

            if (Mathf.Abs(cam.orthographicSize - restSize) < 0.01f && Vector2.Distance(basePosition, restPlace) < 0.01f)
            {
                cam.orthographicSize = restSize;
                basePosition = restPlace;
                returningToRest = false;
            }
        }

        return basePosition;
    }

    GameObject GameWinnerViking()
    {
        foreach (VikingsController viking in FindObjectsOfType<VikingsController>())
        {
            if (viking.CharacterWonTheGame)
                return viking.gameObject;
        }

        return null;
    }
}
