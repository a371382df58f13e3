/*
 * A MonoBehaviour with no members; it only gives a component type to attach and find.
 */
using UnityEngine;

namespace TORVONO
{
	public class TouchIndicator : MonoBehaviour
	{
	}
}
