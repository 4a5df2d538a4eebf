/*
 * A held bag that scans a 0.5-unit circle around itself each frame and passes itself to every
 * overlapping Rupee's Pick; AddRupees adds to the running total.
 */
using UnityEngine;


public class CharacterItem_Bag : CharacterItem
{
    [SerializeField]
    private int currentAmount;
    public int CurrentAmount
    {
        get
        {
            return currentAmount;
        }
    }

    Hero hero;


    protected override void Awake()
    {
        base.Awake();
        // Stays null when no Hero is above this bag, so Update does nothing.
        hero = GetComponentInParent<Hero>();
    }

    void Update()
    {
        if(hero != null)
        {
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 0.5f);
            foreach(Collider2D col in cols)
            {
                Rupee rupee = col.gameObject.GetComponent<Rupee>();
                if(rupee != null)
                {
                    rupee.Pick(this);
                }
            }
        }
    }

    public void AddRupees(int amount)
    {
        currentAmount += amount;
    }
}
