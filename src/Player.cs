/*
 * Holds one side of the game. On start it attaches a controller component chosen by
 * controllerType. It can also report whether this side may begin collecting its checkers, by
 * scanning the shared Table columns for its colour (type compared with Table.WHITE). A successful
 * check clears isMars.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {

    public enum Type {
        human,
        ai
    }

    public ControllerType controllerType;
    public Controller controller;
    public int no;
    public int type;
    public Checker selectedChecker;

    /// <summary>
    /// Starts true and is only cleared by a successful CheckIfMayCollect; nothing here sets it
    /// back.
    /// </summary>
    public bool isMars = true;

    void Start() {
        // AILevel 0 marks an online match, so seat 1 gets a network controller whatever the
        // inspector set.
        if(Table.AILevel == 0 && no == 1) {
            controllerType = ControllerType.NETWORK;
        }
        if (controllerType == ControllerType.PLAYER) {
            controller = gameObject.AddComponent<PlayerController>();
        } else if (controllerType == ControllerType.AI) {
            controller = gameObject.AddComponent<AIController>();
        } else if(controllerType == ControllerType.NETWORK) {
            controller = gameObject.AddComponent<NetworkController>();
        }
    }

    public bool CheckIfMayCollect() {

        // White must have no checker in columns 1 to 18, black none in 7 to 24. Only a column's
        // first two entries are tested, so a column holding [black, white] still makes white
        // return false.
        if (type == Table.WHITE) {            
            for(int j = 1; j <= 18; j++) {
                if((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Table.WHITE) ||
                ((Table.instance.columns[j].columnCheckers.Count > 1 && (Table.instance.columns[j].columnCheckers[0].type == Table.WHITE || Table.instance.columns[j].columnCheckers[1].type == Table.WHITE)))) {
                    return false;
                }
            }
        } else {
            for(int j = 7; j <= 24; j++) {
                if((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Table.BLACK)  ||
                ((Table.instance.columns[j].columnCheckers.Count > 1 && (Table.instance.columns[j].columnCheckers[0].type == Table.BLACK || Table.instance.columns[j].columnCheckers[1].type == Table.BLACK)))) {
                    return false;
                }
            }
        }

        isMars = false;

        return true;
    }    
}
