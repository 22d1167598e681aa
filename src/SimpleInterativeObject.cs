/*
 * A one-shot object: the first valid use makes the character say a line, stores used and switches
 * to a _used sprite when one exists. configurate and checkState apply the same used-state sprite
 * logic, and checkState also calls nonActive.
 */
using UnityEngine;

public class SimpleInterativeObject : BaseInteractiveComponent
{
    // Use this for initialization
    public override void configurate(DbObject DbObject_in, bool isKnownRoom)
    {
        base.configurate(DbObject_in, isKnownRoom);

        //изначальное пространство состояний: used -> not_used
        switch (state)
        {
            case "used":
                isActive = false;
                string spriteName = GetComponent<tk2dSprite>().CurrentSprite.name;
                // An id of 0 is taken to mean there is no _used variant, so the current sprite is
                // kept. For example, chair stays chair unless chair_used resolves to a non-zero
                // id.
                if (GetComponent<tk2dSprite>().GetSpriteIdByName(spriteName + "_used") == 0)
                {
                    GetComponent<tk2dSprite>().SetSprite(spriteName);
                }
                else
                {
                    GetComponent<tk2dSprite>().SetSprite(spriteName + "_used");
                }
                break;
            case "not_used":
                isActive = true;
                break;
        }
    }


    public override void action()
    {
        base.action();
        //проверили - либо выполняем действие, либо активируем зону перехода
        if (!isActive)
            return;
        if (!isChecked)
            return;

        Character.getInstance().talker.talk("Yeah!", 4f, true);

        //выполняем какое-то действие
        this.isActive = false;
        this.state = "used";
        // checkState applies the sprite change and nonActive immediately.
        this.checkState();
    }
	
	public override void checkState()
	{
		base.checkState();
		
		switch (state)
        {
            case "used":
                isActive = false;
                string spriteName = GetComponent<tk2dSprite>().CurrentSprite.name;
                if (GetComponent<tk2dSprite>().GetSpriteIdByName(spriteName + "_used") == 0)
                {
                    GetComponent<tk2dSprite>().SetSprite(spriteName);
                }
                else
                {
                    GetComponent<tk2dSprite>().SetSprite(spriteName + "_used");
                }
				nonActive();
                break;
            case "not_used":
                isActive = true;
                break;
        }
	}
}
