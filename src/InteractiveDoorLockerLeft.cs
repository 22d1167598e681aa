/*
 * Binds the locker to room_left, set before base.configurate reads it.
 */
using UnityEngine;

public class InteractiveDoorLockerLeft : InteractiveDoorLocker
{

	public override void configurate (DbObject DbObject_in, bool isKnownRoom)
	{
        roomForLock = "room_left";
		base.configurate (DbObject_in, isKnownRoom);
	}
}
