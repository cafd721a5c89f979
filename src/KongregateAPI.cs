/*
 * Connects a web build to the Kongregate JavaScript API and keeps the logged-in user's details in
 * static properties. Start asks the page to initialise the API, naming this GameObject and
 * OnKongregateAPILoaded as the callback. The page's reply sets Connected and fills the user
 * fields, and Submit forwards statistics only after that.
 */
using UnityEngine;

public class KongregateAPI : MonoBehaviour
{ 
    public static bool Connected { get; private set; } 

    public static int UserId { get; private set; } 

    public static string Username { get; private set; } 

    public static string GameAuthToken { get; private set; } 

    void Start() { 
        Connect(); 
    } 

    public void Connect() { 
        if ( !Connected ) { 
            // The page script is checked for first, so outside Kongregate nothing happens and
            // Connected stays false.
            Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined') {" +  
                                        "kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded');" + 
                                     "}"); 
        } else { 
            Debug.LogWarning("You are attempting to connect to Kongregate's API multiple times. " + 
                             "You only need to connect once."); 
        } 
    } 

    public static void Submit(string statisticName, int value) { 
        if ( Connected ) { 
            Application.ExternalCall("kongregate.stats.submit", statisticName, value); 
        } else { 
            Debug.LogWarning("You are attempting to submit a statistic without being connected to Kongregate's API. " +
                             "Connect first, then submit."); 
        } 
    } 

    void OnKongregateAPILoaded(string userInfoString) { 
        Connected = true; 
        // The reply must hold at least three '|'-separated fields, the first a decimal integer;
        // Connected is already true before they are parsed.
        string[] parameters = userInfoString.Split('|'); 
        UserId = System.Convert.ToInt32(parameters[0]); 
        Username = parameters[1]; 
        GameAuthToken = parameters[2]; 
        Application.ExternalEval("console.log('OnKongregateAPILoaded');"); 
    } 
} 
