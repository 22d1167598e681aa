using UnityEngine;
using System;

/// <summary>
/// Base for clickable level objects; dbObj must be set through configurate before state is used
/// while toSaveStates is true.
/// </summary>
public class BaseInteractiveComponent : MonoBehaviour 
{   
    public bool isChecked = false;

    protected DbObject dbObj;
    protected UI_PC_ClickZone clickZone;

    public bool isActive = true; //идентификатор, активный ли объект
    public bool toSaveStates = true;
    
    [HideInInspector] public string needItemName;

    public event Action <BaseInteractiveComponent> nonActive_evnt; //событие, случающееся, когда обьект становится неактивным
    string _state;

    protected virtual void Awake()
    {
        createHoverHighlights(); //создается возможность нажатия на игровой объект
        createClickZone(); // создает контроллер графики курсора. 
    }       

    protected virtual void createHoverHighlights()
    {
        tk2dUIItem item = gameObject.AddComponent<tk2dUIItem>();
        // Adds one unit of depth to the new collider so clicks register on otherwise flat 2D
        // sprites.
        gameObject.AddComponent<BoxCollider>().size += new Vector3(0f, 0f, 1f);
        
        item.isHoverEnabled = true;
        item.OnDown += action;
        item.OnHoverOver += onHoverOver;
        item.OnHoverOut += onHoverOut;
    }

    protected virtual void createClickZone()
    { 
        if (gameObject.GetComponent<UI_PC_ClickZone>() == null)
        {
            clickZone = gameObject.AddComponent<UI_PC_ClickZone>(); //присоединяет к объекту этот компонент и ренедрит курсор
        }
        else
        {
            clickZone = gameObject.GetComponent<UI_PC_ClickZone>(); //берет уже присоединенный компонент
        }
        clickZone.ShowActionIcon = true;
    }


    protected virtual void onHoverOver()
    {
        if (!isActive)
        {
            return;
        }
        
        // isChecked must be set from outside before hovering or clicking does anything.
        if (!isChecked)
        {
            return;
        }

        GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

    }

    protected virtual void onHoverOut()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!isChecked)
        {
            return;
        }
        
        GetComponent<tk2dSprite>().color = Color.white;
    }

	public virtual void action() //действие после действия игрока на объект
	{
        if (!isChecked)
        {
            return;
        }
        
        if (!isActive)
        {
            return;
        }

        GetComponent<tk2dSprite>().color = Color.white;
        

        clickZone.cursorState = "arrow";

        // Quest notification is delayed by one second; destroying the object first cancels it.
        Invoke("sendToQuestManager" , 1f); //действие после посыла объекта в менеджер квестов
    }
    
	void sendToQuestManager() //посылает объект в менеджер квестов
	{
        QuestsManager.getI.interactiveObjectUsed(gameObject.name);
	}   

    /// <summary>
    /// Also resets isChecked, so the object ignores input until it is checked again.
    /// </summary>
    public virtual void nonActive() //метод деактивации объекта
    {   
        isChecked = false;          //когда игрок больше не может взаимодействать с компонентом, нужно выставить значение false, если игрок подойдет к этому объекту
        
        if(nonActive_evnt != null) //если существуют объекты, слушающие событие nonActive_evnt объекта
        {                    
            nonActive_evnt(this); //вызывается обработчик событий для передачи объекта nonActive_evnt
        }
    }

    /// <summary>
    /// With toSaveStates off, state lives only in memory and is lost when the object goes;
    /// otherwise every set saves to the database at once.
    /// </summary>
    public string state
    {
        get
        {
            if (!toSaveStates)
            {   
                return _state;
            }

            return dbObj.getDataValue("state");
        }
        set
        {
            if (!toSaveStates)
            {
                _state = value;
                return;
            }

            dbObj.setDataValue("state", value);
            DbManager.instance.save(dbObj);
        }
    }

    public virtual void configurate(DbObject dbObject_in, bool isKnownRoom) //конфигурация объекта из базы данных
    {   
        dbObj = dbObject_in;
    }
   
    public int floorNum;

   
    public virtual void checkState()
    {
    }

    public virtual void sleep(bool isSleep_in)
    {
        // The click zone is enabled only when the object is both awake and active.
        clickZone.isActive = !isSleep_in && isActive;

        if (this.name == "paper" && !isSleep_in)
        {
            // && binds tighter than ||: the paper is removed when the journal has 52 entries, or
            // 51 without EXPERIMENT_NOTE_1.
            if (DbManager.instance.fetch("journal").Count == 52 || DbManager.instance.fetch("journal").Count == 51 && Character.getInstance().model.checkJournalContainsItem("EXPERIMENT_NOTE_1") == -1)
            {
                DbManager.instance.addEqualCriteria("name", "paper");
                DbManager.instance.addEqualCriteria("floor_index", floorNum.ToString());
                // Room key is the grandparent's name minus its first five characters; the
                // hierarchy must follow that layout.
                DbManager.instance.addEqualCriteria("room", this.transform.parent.parent.name.Substring(5));
                var removeData = DbManager.instance.fetch("room_objects");
                if (removeData.Count > 0)
                {
                    DbManager.instance.delete(removeData[0] as DbObject);
                }
                Destroy(this.gameObject);
            }
        }
    }
}
