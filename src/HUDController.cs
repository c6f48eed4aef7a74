using UnityEngine;
using System.Collections;

/// <summary>
/// The in-level HUD: health bar, primary ammo, level timer and the secondary-item slot.
/// </summary>
public class HUDController : MonoBehaviour
{
    public static HUDController instance;

    // Shown instead of a count when the primary weapon has unlimited ammo (Weapon stores that as a
    // negative amount).
    private const string unlimitedAmmo = "∞";
    private const float glowPeriod = 1f;
    private const float glowMinAlpha = 0.2f;
    private const float timerMinAlpha = 0.3f;

    public GUITexture healthBar;
    public GUIText ammoText;
    public GUITexture primaryWeaponIcon;

    public GUITexture secondWeaponIcon, extraWeapon, extraGlow, sammoback;
    public GUIText extraAmmo;

    public GUIText timerText;
    public GUITexture clock;

    // The bar's full width as set in the scene, read on the first SetHealth.
    private float healthBarWidth = -1;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The secondary slot is the item's button: a tap on it uses the current item. A tap on a
    /// weapon icon switches to the next gun or item.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase != TouchPhase.Began) continue;
            if (extraWeapon.HitTest(touch.position))
                ExtraWeaponsController.instance.Shoot();
            else if (primaryWeaponIcon.HitTest(touch.position))
                PlayerWeaponController.instance.NextWeapon();
            else if (secondWeaponIcon.HitTest(touch.position))
                ExtraWeaponsController.instance.NextWeapon();
        }
    }

    public void SetHealth(float fraction)
    {
        Rect r = healthBar.pixelInset;
        if (healthBarWidth < 0)
            healthBarWidth = r.width;
        healthBar.pixelInset = new Rect(r.x, r.y, healthBarWidth * Mathf.Clamp01(fraction), r.height);
    }

    public void SetAmmoAmount(int amount)
    {
        ammoText.text = amount < 0 ? unlimitedAmmo : amount.ToString();
    }

    /// <summary>
    /// Showing the slot also re-enables the slot button, which a zero ammo count disables.
    /// </summary>
    public void HideExtra(bool hide)
    {
        secondWeaponIcon.enabled = !hide;
        extraWeapon.enabled = !hide;
        sammoback.enabled = !hide;
        extraAmmo.enabled = !hide;
        if (hide)
            extraGlow.enabled = false;
    }

    /// <summary>
    /// Runs until its owner stops it (ExtraWeaponsController calls StopAllCoroutines).
    /// </summary>
    public IEnumerator PulsarExtraGlow()
    {
        extraGlow.enabled = true;
        float t = 0;
        while (true)
        {
            t += Time.deltaTime;
            // 1 -> glowMinAlpha -> 1 once per glowPeriod.
            float dip = Mathf.PingPong(t * 2 * (1 - glowMinAlpha) / glowPeriod, 1 - glowMinAlpha);
            Color c = extraGlow.color;
            extraGlow.color = new Color(c.r, c.g, c.b, 1 - dip);
            yield return null;
        }
    }

    public void HideTimer(bool hide)
    {
        timerText.enabled = !hide;
        clock.enabled = !hide;
    }

    public void SetTime(int min, int sec)
    {
        timerText.text = min + ":" + sec.ToString("00");
    }

    /// <summary>
    /// Pulses the alpha of the timer text and the clock once per period, keeping the colour Timer set.
    /// Runs until Timer stops it.
    /// </summary>
    public IEnumerator PulseTimer(float period)
    {
        float t = 0;
        while (true)
        {
            t += Time.deltaTime;
            float alpha = 1 - Mathf.PingPong(t * 2 * (1 - timerMinAlpha) / period, 1 - timerMinAlpha);
            Color c = timerText.material.color;
            timerText.material.color = new Color(c.r, c.g, c.b, alpha);
            c = clock.color;
            clock.color = new Color(c.r, c.g, c.b, alpha);
            yield return null;
        }
    }
}
