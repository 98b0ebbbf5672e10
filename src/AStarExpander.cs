/*
 * Declares expansion of an integer node into node ids, plus a distance estimate between two nodes.
 */
using UnityEngine;

public interface AStarExpander {
	int[] Expand(int starter);
	float EstDistance(int node1, int node2);
}
