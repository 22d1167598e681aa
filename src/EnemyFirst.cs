/*
 * Enemy that only adds an extra initialize call for known rooms to BaseEnemy.
 */
using UnityEngine;

public class EnemyFirst : BaseEnemy 
{
    public override void configurate(DbObject DbObject_in, bool isKnownRoom)
    {
        base.configurate(DbObject_in, isKnownRoom);
		if (isKnownRoom)
		{
			initialize();
		}
		else
		{
			return;
		}
    }
}
