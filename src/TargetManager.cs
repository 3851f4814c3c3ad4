/*
 * Places on-screen crosshairs along the player's aim every frame. Start makes three pairs, each a
 * normal and a target GUITexture; pair one always follows the player's forward, and pairs two and
 * three follow plus and minus degreesToAutoAim when the weapon is multi-target. For each pair,
 * UpdateCrosshair keeps a FireWeapon target only with a clear line of sight and shows exactly one
 * texture, eased toward that target or toward the nearest wall ahead.
 */
using UnityEngine;

public class TargetManager : MonoBehaviour {

    /// <summary>
    /// Every bit set except bits 8 and 2, so the raycasts below ignore those two layers.
    /// </summary>
    private static int everythingButPlayerMask = ~((1 << 8) | (1 << 2));
    private static int enemyLayer = LayerMask.NameToLayer("Enemy");
    public float nearCutOff;
    public GUITexture crosshairNormal, crosshairTarget;
    public float lerpFactor = 0.95f;  // how quickly the crosshair moves towards its new position

    private GUITexture crosshairInstanceNormal1, crosshairInstanceTarget1;
    private GUITexture crosshairInstanceNormal2, crosshairInstanceTarget2;
    private GUITexture crosshairInstanceNormal3, crosshairInstanceTarget3;

    private FireWeapon fireScript;
    private WeaponHandler weaponScript;

    void Start() {
        crosshairInstanceNormal1 = Instantiate(crosshairNormal, Vector3.zero, Quaternion.identity) as GUITexture;
        crosshairInstanceTarget1 = Instantiate(crosshairTarget, Vector3.zero, Quaternion.identity) as GUITexture;
        crosshairInstanceNormal2 = Instantiate(crosshairNormal, Vector3.zero, Quaternion.identity) as GUITexture;
        crosshairInstanceTarget2 = Instantiate(crosshairTarget, Vector3.zero, Quaternion.identity) as GUITexture;
        crosshairInstanceNormal3 = Instantiate(crosshairNormal, Vector3.zero, Quaternion.identity) as GUITexture;
        crosshairInstanceTarget3 = Instantiate(crosshairTarget, Vector3.zero, Quaternion.identity) as GUITexture;
    }

    void Update() {
        // hide the primary crosshair while the win sequence plays or the game is paused
        if(Globals.playingWinning || Time.timeScale == 0f) {
            // Only pair one is hidden here; pairs two and three keep whatever state they had last
            // frame.
            crosshairInstanceNormal1.enabled = false;
            crosshairInstanceTarget1.enabled = false;
            return;
        } else {
            // enable the primary base crosshair - the other two will be enabled/disabled multiple times as necessary
            crosshairInstanceNormal1.enabled = true;
            crosshairInstanceTarget1.enabled = true;
        }
        GameObject player = GameManager.player;
        Vector3 localForward = player.transform.forward;
        // Fetched anew every frame; UpdateCrosshair reads these two fields, so they must be set
        // before it runs.
        fireScript = player.GetComponent(typeof(FireWeapon)) as FireWeapon;
        weaponScript = fireScript.WeaponScript();
        // if the player is using a multi-target weapon, we draw targetting info for 3 crosshairs
        if(weaponScript.IsMultiTarget()) {
            crosshairInstanceNormal2.enabled = true;
            crosshairInstanceTarget2.enabled = true;
            crosshairInstanceNormal3.enabled = true;
            crosshairInstanceTarget3.enabled = true;
            float degreesToAutoAim = weaponScript.degreesToAutoAim;
            // Example: with degreesToAutoAim 15, pairs two and three aim 15 degrees either side of
            // forward around the vertical axis.
            UpdateCrosshair(rotateAroundYAxis(localForward, degreesToAutoAim), 
                            crosshairInstanceNormal2, crosshairInstanceTarget2);
            UpdateCrosshair(rotateAroundYAxis(localForward, -degreesToAutoAim), 
                            crosshairInstanceNormal3, crosshairInstanceTarget3);
        } else {
            // if the player is using a standard weapon, we only draw one set of targetting
            // info - turn off any others if they are on right now.
            crosshairInstanceNormal2.enabled = false;
            crosshairInstanceTarget2.enabled = false;
            crosshairInstanceNormal3.enabled = false;
            crosshairInstanceTarget3.enabled = false;
        }
        UpdateCrosshair(localForward, crosshairInstanceNormal1, crosshairInstanceTarget1);
    }

    private Vector3 rotateAroundYAxis(Vector3 v, float degrees) {
        Quaternion rotation = Quaternion.Euler(0, degrees, 0);
        return rotation * v;
    }

    // update a crosshair's position.  this is called once for the primary crosshair, and
    // (if we are using a multi-target weapon), two more times for the secondary crosshairs
    // This code is pretty hard to follow and pretty long, but it handles all the subtle
    // changes you can make to a targeting crosshair's position during a frame.
    private void UpdateCrosshair(Vector3 localForward, GUITexture crosshairInstanceNormal, 
                                 GUITexture crosshairInstanceTarget) {
        // Defaults to the normal texture; switched to the target texture only when a target
        // survives the line-of-sight check.
        GUITexture primaryCrosshair = crosshairInstanceNormal;
        Vector3 desiredCrosshairPosition;
        // Equals the 100-unit raycast limit, so with no wall the crosshair sits 100 units ahead of
        // the muzzle.
        float nearestHit = 100f;
        Vector3 targetPosition = fireScript.FindTargetPosition(localForward);
        Vector3 rayStart = weaponScript.MuzzlePosition() + localForward * nearCutOff;
        // if we have a target (above)
        // make sure that the target has a line of sight to the player's muzzle --
        // if it does not, it is invalid and we will zero it out
        if(targetPosition != Vector3.zero) {
            RaycastHit hit;
            // The return value is not checked; if nothing is struck within 100 units, hit.collider
            // is null and the target is dropped below.
            Physics.Raycast(rayStart, targetPosition - rayStart, out hit, 100, everythingButPlayerMask);
            // The target is kept only if the first collider along the ray is on the Enemy layer.
            if(!hit.collider || hit.collider.gameObject.layer != enemyLayer) {
                targetPosition = Vector3.zero;
            }
        }
        // if we have a target, make the target crosshair primary and move it towards the target position
        // if we do not, raycast outward to find the closest wall.  if found, make the crosshair go 
        // towards the wall, otherwise make it go towards the limit of the weapon's range.
        if(targetPosition != Vector3.zero) {
            primaryCrosshair = crosshairInstanceTarget;
            // Only one of the pair shows: here the normal one is hidden, in the else branch the
            // target one.
            crosshairInstanceNormal.enabled = false;
            desiredCrosshairPosition = targetPosition;
        } else {
            RaycastHit hit;
            // hit.distance is measured from rayStart; e.g. a wall 8 units past rayStart, with
            // nearCutOff 1, gives a desired point 8 units from the muzzle.
            if(Physics.Raycast(rayStart, localForward, out hit, 100, everythingButPlayerMask) 
               && hit.distance < nearestHit) {
                nearestHit = hit.distance;
            }
            crosshairInstanceTarget.enabled = false;
            desiredCrosshairPosition = weaponScript.MuzzlePosition() + localForward * nearestHit;
        }

        // position the crosshair.  it is not enabled until the end, and we lerp the position
        // to keep it from jumping immediately to a specified position - makes it look animated.
        primaryCrosshair.enabled = true;
        // Viewport coordinates run 0 to 1 across the screen, the space GUITexture positions use.
        Vector3 currentPos = Camera.main.WorldToViewportPoint(desiredCrosshairPosition);
        // Eases from where the shown texture was; e.g. at x 0.40 heading to 0.60 with lerpFactor
        // 0.95, it moves to 0.59 this frame.
        Vector3 newPosition = Vector3.Lerp(primaryCrosshair.transform.position, currentPos, lerpFactor);
        crosshairInstanceNormal.transform.position = newPosition;
        // Both textures move together so either one starts from the same spot when the pair swaps
        // next frame.
        crosshairInstanceTarget.transform.position = newPosition;

        Debug.DrawLine(weaponScript.MuzzlePosition() + localForward * nearCutOff,
                       desiredCrosshairPosition,
                       Color.yellow);
    }
}
