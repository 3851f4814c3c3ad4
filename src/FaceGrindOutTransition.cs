/*
 * Reuses the emblem transition behaviour unchanged under a separate component name.
 */
using UnityEngine;

public class FaceGrindOutTransition : FaceGrinderTransition {
}
