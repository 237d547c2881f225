/*
 * Removes all runtime binding overrides from every action map in the assigned asset, which brings
 * back the asset's default bindings.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;

public class ResetDeviceBindings : MonoBehaviour
{
    [SerializeField] private InputActionAsset _inputActions;

    public void ResetAllBindings()
    {
        foreach (var actionMap in _inputActions.actionMaps)
        {
            actionMap.RemoveAllBindingOverrides();
        }
    }
}
