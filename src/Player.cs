/*
 * Controls the player character: a mouse release becomes an impulse jump paid for from an energy
 * bar that refills every frame, and trigger contacts with fish, bosses, drops and nets start
 * effects, swallows, carry-offs, shrinking, growing and respawn, mostly as coroutines. The state
 * these paths share is the bar's fill, currentAnim (which decides through isTravmNow whether
 * jumping is allowed), isZaglotActiveNow, isGodMode and isBlockJump. Setting currentAnim or
 * isZaglotActiveNow also pushes state to ShadowController, which locks the boost buttons. Awake
 * must run before anything else, since it caches the scene objects, camera borders and components
 * the other methods dereference.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player : MonoBehaviour {

    /// <summary>
    /// Each Effect's integer value indexes animObj, so the enum order must match the order of
    /// animObj entries; isTravmNow treats Defold, Heinz and Steroid as not injured.
    /// </summary>
    public enum Effect { Defold, Shock, Toxin, Heinz, Steroid, Ice, Fire }

    /// <summary>
    /// One object per Effect value; _animEnable shows only the one at index (int)effect.
    /// </summary>
    [SerializeField]
    private GameObject[] animObj;

    [SerializeField]
    private GameObject _cage;

    public GameObject cage {
        get { return _cage; }
    }

    [SerializeField]
    private PlayerAudio _sounds;

    [SerializeField]
    private PlayerBuffDebuffAudio _soundsBuffDebuff;

    public PlayerAudio sounds {
        get { return _sounds; }
    }

    public PlayerBuffDebuffAudio soundsBuffDebuff {
        get { return _soundsBuffDebuff; }
    }

    /// <summary>
    /// World-space vector from the player to the cursor, written by jump; only its normalized
    /// direction is used.
    /// </summary>
    private Vector2 direction;

    /// <summary>
    /// Fill subtracted from the energy bar per jump, loaded from Saver in Awake; touching a
    /// zaglot-named object sets it to 0, and any value under 0.1 switches the jump sound.
    /// </summary>
    public ObscuredFloat spendEnergeJump {
        get;
        set;
    }
    /// <summary>
    /// Fill added per second by addEnergy, scaled by Time.deltaTime.
    /// </summary>
    public ObscuredFloat energyInc {
        get;
        set;
    }

    /// <summary>
    /// World x of the camera's left and right viewport edges, fixed in Awake; they scale the
    /// swallow, carry-off and deletion distances.
    /// </summary>
    private float leftBorder;
    private float rightBorder;

    private UnityEngine.UI.Image progressEnergy;

    private UIManagerScript UIManager;

    /// <summary>
    /// Set only when zaglotStart finishes; zaglotGoodEnd and zaglotSadEnd fall back to it.
    /// </summary>
    private Collider2D lastZaglotFish;

    private ShadowController shadowController;

    /// <summary>
    /// Energy lives directly in the bar Image's fillAmount, which Unity keeps within 0 to 1.
    /// </summary>
    public float getEnergyCount() {
        return progressEnergy.fillAmount;
    }

    private bool _isZaglotActive = false;

    /// <summary>
    /// The setter mirrors the value into ShadowController, which locks all boost buttons while it
    /// is true.
    /// </summary>
    public bool isZaglotActiveNow {
        get { return _isZaglotActive; }
        private set {
            _isZaglotActive = value;
            shadowController.isZaglotActiveNow = value;
        }
    }

    /// <summary>
    /// While true, OnTriggerEnter2D ignores bosses and hazards and OnTriggerExit2D skips
    /// showAwesome; localGodeMode sets and clears it.
    /// </summary>
    public ObscuredBool isGodMode = false;
    /// <summary>
    /// travmEffectActive reads it to decide whether a Heinz or Steroid animation comes back after
    /// an effect ends; nothing in this class sets it.
    /// </summary>
    public ObscuredBool isSteroidOrHeinz = false;
    private Effect _currentAnim = Effect.Defold;
    public Effect currentAnim {
        get { return _currentAnim; }
        // Every change recomputes isTravmNow and passes it to ShadowController, so the boost
        // buttons lock while Shock, Toxin, Ice or Fire is shown.
        set { 
            _currentAnim = value;
            shadowController.isTravmNow = isTravmNow();
        }
    }

    void Awake() {
        // Lookups use fixed scene paths and names, so renaming those objects makes Awake fail with
        // a null reference.
        progressEnergy = GameObject.Find("Canvas/Panel/EnergyBar").GetComponent<UnityEngine.UI.Image>();
        UIManager = GameObject.Find("UIManagerMainScene").GetComponent<UIManagerScript>();
        shadowController = GameObject.Find("ShadowController").GetComponent<ShadowController>();
        // Viewport x 0 and 1 at y 0 give the visible horizontal extent in world units; later
        // checks treat it as symmetric around x = 0.
        leftBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        spendEnergeJump = Saver.playerSpendEnergeJump;
        energyInc = Saver.playerEnergyInc;
        playerTransform = gameObject.transform;
        mainCollider = gameObject.GetComponent<CapsuleCollider2D>();
        rigidbody = gameObject.GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start() {
        // Regeneration loop; it runs until respawnWorm calls StopAllCoroutines and then restarts
        // it.
        StartCoroutine(addEnergy());
    }

    // Update is called once per frame
    void Update() {
        jump();
    }

    /// <summary>
    /// Example: energyInc 0.2 at 60 fps adds about 0.0033 per frame, filling the bar from 0 to 1 in
    /// 5 seconds.
    /// </summary>
    IEnumerator addEnergy() {
        while (true) {
            yield return new WaitForEndOfFrame();
            progressEnergy.fillAmount += energyInc * Time.deltaTime;
        }
    }

    /// <summary>
    /// True for Shock, Toxin, Ice and Fire, the effects that block jumping and stop a new hit from
    /// stacking another effect.
    /// </summary>
    public bool isTravmNow() {
        return !(currentAnim == Effect.Defold
                || currentAnim == Effect.Heinz
                || currentAnim == Effect.Steroid);
    }

    /// <summary>
    /// Jumps toward a given world point without the energy, injury, block and timeScale checks that
    /// jump applies, always with the normal jump sound.
    /// </summary>
    public void jumpToPoint(Vector2 point) {
        progressEnergy.fillAmount -= spendEnergeJump;
        Vector2 direction = point - (Vector2)playerTransform.position;
        GetComponent<Rigidbody2D>().AddForce(direction.normalized * Saver.playerForceJump, ForceMode2D.Impulse);
        SoundManager.instance.PlaySingle(sounds.jump);
    }

    void jump()
	{
		// Ignores input while time is slowed or stopped, for example at timeScale 0.
		if (Time.timeScale < 0.99) return;

        // Fires on left-button release only when no UI element is selected, so pressing a boost
        // button does not also launch the player.
        if (UnityEngine.Input.GetMouseButtonUp(0) && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null && !isBlockJump)
        {
            direction = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition) - transform.position;
			// The bar must stay above zero after paying: with fill 0.3 and cost 0.3 the result is
			// 0, so the jump is refused.
			if (progressEnergy.fillAmount - spendEnergeJump > 0 && !isTravmNow()) {
                progressEnergy.fillAmount -= spendEnergeJump;
                rigidbody.AddForce(direction.normalized * Saver.playerForceJump, ForceMode2D.Impulse);
                // A cost under 0.1, including the zero set during a swallow, plays the steroid
                // jump sound.
                if (spendEnergeJump < 0.1f) {
                    SoundManager.instance.PlaySingle(sounds.jumpSteroid);
                } else {
                    SoundManager.instance.PlaySingle(sounds.jump);
                }
            }
        }
    }

    /// <summary>
    /// Set by die and cleared by respawnWorm.
    /// </summary>
    public bool isBlockJump = false;
    /// <summary>
    /// Leaving a PlayerIgnore trigger lets OnTriggerEnter2D handle contacts again. When the other
    /// collider no longer touches the main collider, a trigger tagged MayBeBabah or Boss, or with a
    /// tag ending in Fish, counts as a near miss and calls showAwesome, except in god mode and in
    /// boss fights on levels 4, 7 and 9.
    /// </summary>
    void OnTriggerExit2D(Collider2D obj) {
        if (obj.tag == "PlayerIgnore") {
            flagDisableCollision = false;
        }
        if (!obj.IsTouching(mainCollider)) {
            if (Saver.isBoss) {
                if (Saver.currentLevel == 4 || Saver.currentLevel == 7 || Saver.currentLevel == 9) {
                    return;
                }
            }
            if (isGodMode) return;
            if (!obj.isTrigger) return;
            if (obj.tag == "MayBeBabah" || obj.tag.EndsWith("Fish") || obj.tag == "Boss") {
                UIManager.showAwesome();
            }
        }
    }

    /// <summary>
    /// Cached in Awake.
    /// </summary>
    Transform playerTransform;
    CapsuleCollider2D mainCollider;
    Rigidbody2D rigidbody;

    /// <summary>
    /// Freezes the player's physics, turns off its collider and moves it to the fish's first child
    /// (or the given transform) every frame. The fish's speed is tripled, capped at maxFishSpeed,
    /// and the fish stops once the player's local x passes 70% of the border on its side. Example:
    /// leftBorder -5 gives distRight 3.5. The fish is then stored as lastZaglotFish and
    /// UIManager.zaglotStart takes over.
    /// </summary>
    IEnumerator zaglotStart(Collider2D fish, Transform zaglotPosition = null) {
        isZaglotActiveNow = true;
        Transform fishTransform = zaglotPosition == null ? fish.transform.GetChild(0) : zaglotPosition;
        rigidbody.bodyType = RigidbodyType2D.Static;
        float distRight = Mathf.Abs(leftBorder * 0.7f);
        float distLeft = -distRight;
        GetComponent<CapsuleCollider2D>().enabled = false;
        Rigidbody2D fishRB = fish.gameObject.GetComponent<Rigidbody2D>();
        fishRB.velocity = new Vector2(clampMax(fishRB.velocity.x * 3, UIManager.maxFishSpeed), 0);
        // Negative x scale marks a right-moving fish, the same test zaglotGoodEnd uses to send it
        // off to the right.
        bool isRightZaglot = fish.gameObject.transform.localScale.x < 0;
        while (true) {
            playerTransform.position = fishTransform.position;
            if ((isRightZaglot && playerTransform.localPosition.x > distRight)
                || (!isRightZaglot && playerTransform.localPosition.x < distLeft)) {
                fish.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                break;
            } else {
                yield return new WaitForEndOfFrame();
            }
        }
        lastZaglotFish = fish;
        UIManager.zaglotStart();
    }

    /// <summary>
    /// Releases the fish without disabling its colliders or growing the player, then hands it to
    /// carryOut, whose GMOver tag makes fishDeleteFollow deactivate the player once the fish
    /// leaves. isZaglotActiveNow is set true again after zaglotGoodEnd cleared it, so the boost
    /// buttons stay locked.
    /// </summary>
    public void zaglotSadEnd() {
        zaglotGoodEnd(lastZaglotFish.gameObject, false, false);
        isZaglotActiveNow = true;
        UIManager.zaglotBreakPlayerDie();
        carryOut(lastZaglotFish);
    }

    /// <summary>
    /// Polls every 0.1 s and destroys the fish once |x| exceeds dist times the right border: 1.2 by
    /// default, 2.5 in boss fights (rightBorder 5 gives 6 or 12.5 units). A GMOver fish also
    /// deactivates the player.
    /// </summary>
    private IEnumerator fishDeleteFollow(GameObject fish, float dist = 1.2f) {
        if (Saver.isBoss) {
            dist = 2.5f;
        }
        dist *= Mathf.Abs(rightBorder);
        while (fish != null) {
            if (Mathf.Abs(fish.transform.position.x) > dist) {
                if (fish.tag == "GMOver") {
                    gameObject.SetActive(false);
                }
                Destroy(fish.gameObject);
                yield break;
            } else {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Same as fishDeleteFollow but tests |y|, for carry-offs that go vertically; the threshold
    /// still scales with the horizontal border.
    /// </summary>
    private IEnumerator fishDeleteFollowVertical(GameObject fish, float dist = 1.5f) {
        dist *= Mathf.Abs(rightBorder);
        while (fish != null) {
            if (Mathf.Abs(fish.transform.position.y) > dist) {
                if (fish.tag == "GMOver") {
                    gameObject.SetActive(false);
                }
                Destroy(fish.gameObject);
                yield break;
            } else {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Also snaps the player to zaglotPosition on each 0.1 s poll, and deletes once either |x| or
    /// |y| passes distX times the right border.
    /// </summary>
    private IEnumerator fishDeleteFollowDiagonal(GameObject fish, Transform zaglotPosition, float distX = 1.5f) {
        distX *= Mathf.Abs(rightBorder);
        while (fish != null) {
            transform.position = zaglotPosition.position;
            if ((Mathf.Abs(fish.transform.position.y) > distX) || (Mathf.Abs(fish.transform.position.x) > distX)) {
                if (fish.tag == "GMOver") {
                    gameObject.SetActive(false);
                }
                Destroy(fish.gameObject);
                yield break;
            } else {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Ends a swallow: unfreezes the player, re-enables its collider and retags the fish Carryed so
    /// it no longer matches hazard tags. The fish is sent off at speed 10 the way its scale faces,
    /// for fishDeleteFollow to remove. With the default flags the fish's colliders are disabled and
    /// bigger starts.
    /// </summary>
    public void zaglotGoodEnd(GameObject fish = null, bool isWillEnableFishColl = true, bool isWillBigger = true) {
        isZaglotActiveNow = false;
        if (fish == null) {
            fish = lastZaglotFish.gameObject;
        }
        if (isWillEnableFishColl) {
            // Disables colliders on lastZaglotFish even when a different fish was passed in.
            setDisableAllColliders(lastZaglotFish);
        }
        if (fish == null) {
            fish = lastZaglotFish.gameObject;
        }
        if (fish != null) {
            fish.tag = "Carryed";
            fish.GetComponent<Rigidbody2D>().velocity = (fish.transform.localScale.x < 0 ? Vector2.right : Vector2.left) * 10;
        }
        StartCoroutine(fishDeleteFollow(fish));
        rigidbody.bodyType = RigidbodyType2D.Dynamic;
        if (isWillBigger) {
            StartCoroutine(bigger());
        }
        mainCollider.enabled = true;
    }

    /// <summary>
    /// Disables every Collider2D on c's GameObject; colliders on child objects are left alone.
    /// </summary>
    private void setDisableAllColliders(Collider2D c) {
        Collider2D[] colliders = c.gameObject.GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders) {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Same as the Collider2D overload but takes the GameObject directly.
    /// </summary>
    private void setDisableAllColliders(GameObject obj) {
        Collider2D[] colliders = obj.GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders) {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Limits the magnitude and keeps the sign: clampMax(-12, 8) returns -8 and clampMax(5, 8)
    /// returns 5.
    /// </summary>
    float clampMax(float value, float max) {
        return Mathf.Abs(value) > max ? max * Mathf.Sign(value) : value;
    }

    /// <summary>
    /// Death by fish: the GMOver tag makes fishDeleteFollow deactivate the player when the fish
    /// leaves the screen. The player snaps to the fish's first child, turns kinematic with its
    /// collider off, and the fish speeds up 3.5 times, capped at maxFishSpeed. The player copies
    /// the fish's velocity only if its horizontal speed exceeds 0.1.
    /// </summary>
    private void carryOut(Collider2D fish) {
        fish.gameObject.tag = "GMOver";
        playerTransform.position = fish.transform.GetChild(0).position;
        rigidbody.bodyType = RigidbodyType2D.Kinematic;
        mainCollider.enabled = false;
        StartCoroutine(fishDeleteFollow(fish.gameObject));
        Rigidbody2D rb = fish.gameObject.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(clampMax(rb.velocity.x * 3.5f, UIManager.maxFishSpeed), 0);
        if (Mathf.Abs(rb.velocity.x) > 0.1) {
            rigidbody.velocity = rb.velocity;
        }
        UIManager.dataController.showHeartsDecreaseParticle();
    }

    /// <summary>
    /// Vertical variant: the position comes from the caller, the fish's speed is left unchanged,
    /// and the player copies it only when the vertical speed exceeds 0.1.
    /// </summary>
    private void carryOutBoss(Collider2D fish, Vector3 zaglotPosition) {
        fish.gameObject.tag = "GMOver";
        playerTransform.position = zaglotPosition;
        rigidbody.bodyType = RigidbodyType2D.Kinematic;
        mainCollider.enabled = false;
        StartCoroutine(fishDeleteFollowVertical(fish.gameObject, 1.5f));
        Rigidbody2D rb = fish.gameObject.GetComponent<Rigidbody2D>();
        if (Mathf.Abs(rb.velocity.y) > 0.1) {
            rigidbody.velocity = rb.velocity;
        }
        UIManager.dataController.showHeartsDecreaseParticle();
    }

    /// <summary>
    /// Diagonal variant; fishDeleteFollowDiagonal keeps moving the player to zaglotPosition on each
    /// poll instead of relying on copied velocity alone.
    /// </summary>
    private void carryOutBossDiagonal(Collider2D fish, Transform zaglotPosition, bool isVertical = true) {
        fish.gameObject.tag = "GMOver";
        playerTransform.position = zaglotPosition.position;
        rigidbody.bodyType = RigidbodyType2D.Kinematic;
        mainCollider.enabled = false;
        StartCoroutine(fishDeleteFollowDiagonal(fish.gameObject, zaglotPosition));
        Rigidbody2D rb = fish.gameObject.GetComponent<Rigidbody2D>();
        if (Mathf.Abs(rb.velocity.y) > 0.1) {
            rigidbody.velocity = rb.velocity;
        }
        UIManager.dataController.showHeartsDecreaseParticle();
    }

    /// <summary>
    /// First restores the current effect's animation, which smoller had hidden, then grows the
    /// scale by 1 per second until x reaches 0.4; from 0.2 that takes about 0.2 s.
    /// isZaglotActiveNow stays true until 0.1 s after growth, keeping the boost buttons locked.
    /// </summary>
    IEnumerator bigger() {
        isZaglotActiveNow = true;
        animEnable(currentAnim);
        Vector3 s = playerTransform.localScale;
        while (s.x < 0.4f) {
            s = playerTransform.localScale;
            s += Vector3.one * Time.deltaTime;
            playerTransform.localScale = s;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.1f);
        isZaglotActiveNow = false;
    }

    /// <summary>
    /// Shrinks the scale by 1 per second until x is 0.2 or below, then hides every animation
    /// object; it sets isZaglotActiveNow and leaves clearing it to zaglotGoodEnd, bigger or
    /// respawnWorm.
    /// </summary>
    IEnumerator smoller() {
        isZaglotActiveNow = true;
        Vector3 s = playerTransform.localScale;
        while (s.x > 0.2) {
            s = playerTransform.localScale;
            s -= Vector3.one * Time.deltaTime;
            playerTransform.localScale = s;
            yield return new WaitForEndOfFrame();
        }
        animDisable();
        yield return new WaitForSeconds(0.1f);
    }
    public void animDisable() {
        for (int i = 0; i < animObj.Length; i++) {
            animObj[i].SetActive(false);
        }
    }
    /// <summary>
    /// Hides all first so only one effect object is visible.
    /// </summary>
    void _animEnable(Effect effect) {
        animDisable();
        animObj[(int)effect].SetActive(true);
    }
    /// <summary>
    /// currentAnim is assigned after the object is shown, and its setter also updates
    /// ShadowController.
    /// </summary>
    public void animEnable(Effect effect) {
        _animEnable(effect);
        currentAnim = effect;
    }

    /// <summary>
    /// Defold has no sound and returns null.
    /// </summary>
    private AudioClip getBuffDebuffAudio(Effect e) {
        switch (e) {
            case Effect.Shock: return soundsBuffDebuff.shock;
            case Effect.Toxin: return soundsBuffDebuff.toxin;
            case Effect.Heinz: return soundsBuffDebuff.heinz;
            case Effect.Steroid: return soundsBuffDebuff.steroid;
            case Effect.Ice: return soundsBuffDebuff.ice;
            case Effect.Fire: return soundsBuffDebuff.fire;
            default: return null;
        }
    }

    /// <summary>
    /// Shows the effect for UIManager.shockTime seconds, then adds shockIncrease, so each later hit
    /// lasts longer. A previous Heinz or Steroid animation comes back only if isSteroidOrHeinz is
    /// still true; otherwise the player returns to Defold.
    /// </summary>
    IEnumerator travmEffectActive(Effect e) {
        Effect old = currentAnim;
        animEnable(e);
        if (isTravmNow()) {
            SoundManager.instance.PlaySingle(getBuffDebuffAudio(e));
        }
        UIManager.showShockTime();
        yield return new WaitForSeconds(UIManager.shockTime);
        UIManager.shockTime += UIManager.shockIncrease;
        if ((old == Effect.Heinz || old == Effect.Steroid) && isSteroidOrHeinz) {
            animEnable(old);
        } else {
            animEnable(Effect.Defold);
        }
        UIManager.awesomeUpdateCooldown();
    }

    /// <summary>
    /// While true, every new contact is ignored; entering a PlayerIgnore trigger sets it and
    /// leaving one clears it.
    /// </summary>
    bool flagDisableCollision = false;
    /// <summary>
    /// Acts only when the other collider touches the main collider. PlayerIgnore, nets, bosses and
    /// drops are handled before the god-mode and swallow checks, so drops are still collected in
    /// god mode.
    /// </summary>
    void OnTriggerEnter2D(Collider2D obj) {
        if (obj.IsTouching(mainCollider)) {
            if (flagDisableCollision) return;
            if (obj.tag == "PlayerIgnore") {
                flagDisableCollision = true;
                return;
            }
            if (obj.tag == "Net") {//Nets control
                return;
            }
            if (obj.tag == "Boss") {
                if (isGodMode) return;
                obj.GetComponentInParent<BossController>().die();
                return;
            }
            if (obj.tag == "DropBoost") {
                int boostIndex;
                // The drop's kind is the first character of its name: digit 6 pays money and any
                // other digit adds that boost index; a non-digit leaves the drop in place.
                if (int.TryParse(obj.gameObject.name[0].ToString(), out boostIndex)) {
                    if (boostIndex == 6) {
                        UIManager.voiceAddMoney(5, 0.2f);
                        UIManager.showAddMoney(20, obj.gameObject.transform.position);
                    } else {
                        UIManager.dataController.addBoostWithoutPrice(boostIndex);
                    }
                    Destroy(obj.gameObject);
                }
                return;
            }
            if (isGodMode) return;
            if (isZaglotActiveNow) return;
            switch (obj.gameObject.tag) {
                case "ElectroFish":
                    // A hit during an active injury is ignored, so effects never stack.
                    if (!isTravmNow()) {
                        StartCoroutine(travmEffectActive(Effect.Shock));
                    }
                    break;
                case "ToxinFish":
                    if (!isTravmNow()) {
                        StartCoroutine(travmEffectActive(Effect.Toxin));
                    }
                    break;
                case "IceFish":
                    if (!isTravmNow()) {
                        StartCoroutine(travmEffectActive(Effect.Ice));
                    }
                    break;
                case "FireFish":
                    if (!isTravmNow()) {
                        StartCoroutine(travmEffectActive(Effect.Fire));
                    }
                    break;
                default:
                    // An object whose name starts with zaglot swallows the player instead of
                    // killing, unless it is past 90% of the border (|x| > 0.9 × rightBorder),
                    // where the contact is ignored. Any other tag kills.
                    if (obj.gameObject.name.ToLower().StartsWith("zaglot")) {
                        if (Mathf.Abs(obj.gameObject.transform.position.x) > 0.9 * rightBorder) {
                            return;
                        }
                        // Jump cost becomes zero and stays so until reassigned.
                        spendEnergeJump = 0;
                        obj.gameObject.tag = "Carryed";
                        StartCoroutine(zaglotStart(obj));
                        StartCoroutine(smoller());
                        SoundManager.instance.PlaySingle(sounds.zaglotIn);
                    } else {
                        SoundManager.instance.PlaySingle(sounds.koluchDie);
                        die(obj);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Blocks jumping until respawnWorm, then starts the carry-off and the shrink.
    /// </summary>
    public void die(Collider2D obj) {
        isBlockJump = true;
        carryOut(obj);
        StartCoroutine(smoller());
    }

    /// <summary>
    /// Boss carry-off; unlike die it leaves isBlockJump unchanged.
    /// </summary>
    public void dieVertical(Collider2D obj, Vector3 zaglotPosition) {
        carryOutBoss(obj, zaglotPosition);
        StartCoroutine(smoller());
    }

    public void dieDiagonal(Collider2D obj, Transform zaglotPosition) {
        carryOutBossDiagonal(obj, zaglotPosition);
        StartCoroutine(smoller());
    }

    /// <summary>
    /// The same swallow as OnTriggerEnter2D's zaglot branch, for outside callers, without zeroing
    /// the jump cost or playing the sound.
    /// </summary>
    public void dieZaglotDiagonal(Collider2D obj, Transform zaglotPosition) {
        if (Mathf.Abs(obj.gameObject.transform.position.x) > 0.9 * rightBorder) {
            return;
        }
        obj.gameObject.tag = "Carryed";
        StartCoroutine(zaglotStart(obj));
        StartCoroutine(smoller());
    }

    /// <summary>
    /// Shows the cage and ignores hazards for Saver.timeGodeModeAfterRespawn seconds; the last 1.5
    /// s blink it four times, 0.1875 s off and 0.1875 s on. Example: 3 s gives 1.5 s solid, then
    /// 1.5 s blinking.
    /// </summary>
    IEnumerator localGodeMode() {
        isGodMode = true;
        float totalTickTime = 1.5f;
        cage.SetActive(true);
        yield return new WaitForSeconds(Saver.timeGodeModeAfterRespawn - totalTickTime);

        int countFinalTick = 4;
        float tickTime = totalTickTime / countFinalTick;
        for (int i = 0; i < countFinalTick; i++) {
            cage.SetActive(false);
            yield return new WaitForSeconds(tickTime / 2);
            cage.SetActive(true);
            yield return new WaitForSeconds(tickTime / 2);
        }

        cage.SetActive(false);
        isGodMode = false;
    }

    /// <summary>
    /// Restores scale 0.4, physics and collider, shows the current effect (or Defold if injured),
    /// places the player at (0, 3) and clears the jump and swallow blocks. StopAllCoroutines must
    /// come before the two restarts, and it cancels any carry-off, shrink or effect timer running
    /// on this component.
    /// </summary>
    public void respawnWorm() {
        playerTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        mainCollider.enabled = true;
        rigidbody.bodyType = RigidbodyType2D.Dynamic;
        // The shock timer runs on UIManager, so it needs its own stop.
        if (UIManager.shockTimeCoroutine != null) {
            UIManager.StopCoroutine(UIManager.shockTimeCoroutine);
        }
        if (!isTravmNow()) {
            animEnable(currentAnim);
        } else {
            animEnable(Effect.Defold);
        }
        playerTransform.position = new Vector3(0, 3, 0);
        isBlockJump = false;
        isZaglotActiveNow = false;
        StopAllCoroutines();
        StartCoroutine(localGodeMode());
        StartCoroutine(addEnergy());
        SoundManager.instance.turnMusic(!Saver.isMusic);
    }
}
