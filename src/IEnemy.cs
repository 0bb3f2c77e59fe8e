/*
 * Declares the contract the game uses for an enemy on its path: read-only position, liveness, game
 * object and next waypoint, plus path setup, damage by fire class, and restoring saved state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy walking its path on the map.
/// </summary>
public interface IEnemy
{
	Vector3 Position { get; }
	bool IsAlive { get; }
	GameObject GameObj { get; }
	Vector3 NextWaypoint { get; }

	void Initialize(List<Vector3> path, Vector2 offset, bool hasCollectable, int pathIndex, bool changeOffset);
	void DamageEnemy(float hit, FireClass fireClass);
	void RestoreAttributes(Vector3 position, Quaternion rotation, EnemyState state, float life, int waypointIndex, float deltaT, Vector2 attackIndex);
}
