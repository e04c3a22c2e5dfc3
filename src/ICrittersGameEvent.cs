/*
 * Records the garbage bin a critters event came from: unique id and transform.
 */
using UnityEngine;

public interface ICrittersGameEvent {
	int OriginGarbageBinUniqueId { get; set;}
	Transform OriginGarbageBinTransform { get; set;}
}
