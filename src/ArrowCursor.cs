/*
 * Keeps a direction arrow on the player, pointing at a list of targets chosen for the current game
 * mode. Awake picks the list and subscribes to game events. Update moves the arrow to the player,
 * turns it toward the current target, fades it as the player closes in and pulses its size. Each
 * BagStolen, BagReturned or ChangeArrow event moves it to the next target, and the arrow destroys
 * itself when the list runs out.
 */
using UnityEngine;
[System.Serializable]
public class ArrowTargets
{
    public GameMode gameMode;
    public Transform[] targets;
}

[System.Serializable]
public class ArrowCursor : MonoBehaviour
{
    public Transform arrowBody;
    public Color color;
    public float pulseSpeed = 2f;
    public float pulseSize = 1f;
    public ArrowTargets[] targets;
    public Renderer arrowMat;
    Transform[] modeTargets;
    void Awake()
    {
        instance = this;
        modeTargets = null;
        // If several entries share the current mode, the last one wins, because each match
        // overwrites modeTargets.
        foreach (ArrowTargets at in targets)
        {
            if (at.gameMode == Game.gameMode)
                modeTargets = at.targets;
        }
        // With no targets for this mode the arrow is removed before any listeners are added.
        if (modeTargets == null || modeTargets.Length == 0)
        {
            Destroy(gameObject);
            return;
        }
        target = modeTargets[0];
        counter = 0;
        _mat = arrowMat.material;
        arrow = transform;
        player = PlayerController.instance.transform;
        EventManager.AddListener("BagStolen", ChangeTarjet);
        EventManager.AddListener("BagReturned", ChangeTarjet);
        EventManager.AddListener("ChangeArrow", ChangeTarjet);
        EventManager.AddListener("Pause", OnPause);
    }
    Transform player;
    Transform arrow;
    Material _mat;
    public static ArrowCursor instance;
    Transform target;
    int counter;
    public float defsize;
    float t = 0;

    void Update()
    {
        arrow.position = player.position;
        Vector3 newTarget = new Vector3(target.position.x, 0, target.position.z);
        arrow.LookAt(newTarget);
        float dist = Vector3.Distance(arrow.position, target.position);
        float alpa = dist / 10;

        // Closer than 10 units the alpha eases toward zero. At distance 5, alpa is 0.5, squared
        // 0.25, and SmoothStep gives about 0.16.
        color.a = dist < 10 ? Mathf.SmoothStep(0, 1, alpa * alpa) : 1;

        _mat.SetColor("_Color", color);
        PulseArrow();
    }
    public void ShowArrow(bool isshow)
    {
        arrow.gameObject.SetActiveRecursively(isshow);
    }
    public void OnPause(object pause)
    {
        arrow.gameObject.SetActiveRecursively(!(bool)pause);
    }
    /// <summary>
    /// Skips null entries by recursing to the next index. Past the last index it sets the
    /// tutorial's stop flag and destroys the arrow.
    /// </summary>
    void ChangeTarjet()
    {
        counter++;
        Tutorial3.doimpulse = false;
        if (counter >= modeTargets.Length)
        {
            Tutorial3.stopdoimpulse = true;
            Destroy(gameObject);
            return;
        }
        target = modeTargets[counter];
        if (target == null)
        {
            ChangeTarjet();
        }
           
    }
    void PulseArrow()
    {
        t += Time.deltaTime * this.pulseSpeed;

        // p runs back and forth between 0 and pulseSize. With pulseSize 1 and defsize 0.5 the
        // scale swings from 0.5 to 1.5, doubled along z.
        float p = Mathf.PingPong(t, this.pulseSize);

        float scale = p + this.defsize;

        this.arrowBody.localScale = new Vector3(scale, scale, scale*2);
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("BagStolen", ChangeTarjet);
        EventManager.RemoveListener("BagReturned", ChangeTarjet);
        EventManager.RemoveListener("ChangeArrow", ChangeTarjet);
        EventManager.RemoveListener("Pause", OnPause);
    }
}
