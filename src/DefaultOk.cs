/*
 * A plain dialog that keeps all of DialogBase's behavior unchanged.
 */
using UnityEngine;

public class DefaultOk : DialogBase {

}
