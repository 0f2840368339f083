/*
 * Starts pet registration with this scene: Awake finds the PetRegistration object and hides it,
 * then Start reactivates it and calls StartPetRegistration on the controller on this GameObject.
 */
using UnityEngine;
using PetRegistration;

public class TutorialGeneralPurposeController : MonoBehaviour
{
    const string ObjectNamePetRegistration        = "PetRegistration";

    private PetRegistrationController petRegistrationController;
    GameObject petRegistration;

    void Awake()
    {
        petRegistrationController   = gameObject.GetComponent<PetRegistrationController>();
        // GameObject.Find only sees active objects, so PetRegistration must be active at load.
        petRegistration             = GameObject.Find(ObjectNamePetRegistration).gameObject;

        petRegistration.SetActive(false);
    }

	// Use this for initialization
	void Start ()
    {
        petRegistration.SetActive(true);

        petRegistrationController.StartPetRegistration();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
