using UnityEngine;
using UnityEngine.SceneManagement;

public class scpBController : MonoBehaviour
{
    [SerializeField] scpBarrierMove[] gascBMoves;

    // true/false - open/close doors
    [SerializeField] bool gbDoorStatus = false;


    // Start
  	void Start ()
    {
    }

    //Update is called once per frame
    void Update ()
    {
    }

    public void vSetStatus(bool b_New)
    {
        // A call with the current status does nothing.
        if (gbDoorStatus == b_New) return;
        gbDoorStatus = b_New;

        // Inactive barriers are skipped. A later call with the same status returns early, so it
        // will not reach them.
        foreach (scpBarrierMove barrierMove in gascBMoves)
        {
            // only active barriers are updated
            if (barrierMove.gameObject.activeSelf)    
                barrierMove.vSetStatus(gbDoorStatus);
        }
    }
 }
