/*
 * Enumerates wrap modes with default numbering, so none is zero and END is six.
 */
using UnityEngine;

public enum WRAPMODE
{
	none,
	ONCE,
	LOOP,
	LOOPFOREVER,
	PINGPONG,
	PINGPONGFOREVER,
	END
}
