/*
 * Empty component; its transform is the point an area camera looks at.
 */
using UnityEngine;

public class AreaCameraHandler : MonoBehaviour 
{
}
