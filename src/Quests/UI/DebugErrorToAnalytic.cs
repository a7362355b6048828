/*
 * Forwards each error-level Unity log message to analytics as a debug.log.error event. It
 * subscribes in Awake and unsubscribes in OnDestroy so the handler does not outlive the component.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using UnityEngine;
using Zenject;

namespace Quests.UI
{
    public class DebugErrorToAnalytic : MonoBehaviour
    {
        [Inject] private AnalyticsManager _analyticsManager;


        void Awake()
        {
            Application.logMessageReceived += HandleLog;
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= HandleLog;
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Warnings, exceptions and asserts are separate log types and are not forwarded.
            if (type == LogType.Error)
            {
                // Errors logged before injection fills the manager are dropped.
                if (_analyticsManager != null)
                {
                    // For "[Tag] text" the key keeps "[Tag]" and the value is the trimmed text
                    // after "]"; other messages send the whole message as the key with an empty
                    // value.
                    string key = logString;
                    string val = String.Empty;
                    
                    if (key.StartsWith("["))
                    {
                        // Example: "[Save] write failed" gives ind 6, key "[Save]" and value
                        // "write failed". With no ']' the index becomes 0, so the key is empty and
                        // the value is the whole message.
                        var ind = key.IndexOf(']') + 1;
                        var length = key.Length;
                        
                        key = key.Remove(ind, length - ind);
                        
                        val = logString.Remove(0, ind).TrimStart();
                    }
                    
                    _analyticsManager.Event("debug.log.error", new Dictionary<string, object>
                    {
                        {key, val}
                    });

                }
            }
        }
    }
}
