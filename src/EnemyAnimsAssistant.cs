/*
 * Holds the main skeleton animation that BaseEnemy.initialize activates and uses.
 */
using UnityEngine;

public class EnemyAnimsAssistant : MonoBehaviour
{
	public BaseSkeletonAnimation mainAnimation;
}
