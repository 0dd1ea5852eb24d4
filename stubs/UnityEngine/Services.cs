// Stand-in for Unity Analytics (UnityEngine.Analytics) and the engine namespaces the game names but calls nothing
// from (SceneManagement, SocialPlatforms, Purchasing). Not the service: a plain stand-in that prints each event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            PlayerLoop.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.SceneManagement { }

namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine.Purchasing { }
