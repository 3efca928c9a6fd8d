/*
 * Gives an implementer's CommonUIData through a read-only property.
 */
using UnityEngine;

public interface ICommonUIData
{
	CommonUIData CommonUIData{ get; }
}
