/*
 * Declares an empty controller class with no state or behavior.
 */
using Acme.Analytics.Events;
using Acme.Cloud.DataService.Interfaces;
using Save.Models;
using Survival.Models;
using Things.Models;
using Zenject;

namespace Survival.Controllers
{
    public class RecipesSaveLoadManager
    {
        
    }
}
