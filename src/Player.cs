/*
 * Holds a player's numeric ID and controller type, set through the constructor and setters and
 * read back through the getters.
 */
using UnityEngine;

public class Player
{
    private int ID;

    private ControllerType ct;

    private int score = 0;

    public Player(int ID)
    {
        this.ID = ID;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void setID(int ID) {
        this.ID = ID;
    }

    public int getID(int ID) {
        return this.ID;
    }

    public void setCT(ControllerType ct) {
        this.ct = ct;
    }

    /// <summary>
    /// Returns the field's default value until setCT is called.
    /// </summary>
    public ControllerType getCT() {
        return ct;
    }
}
