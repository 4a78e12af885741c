/*
 * Subclasses InputField without changing any of its behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldFixed : InputField
{
}
