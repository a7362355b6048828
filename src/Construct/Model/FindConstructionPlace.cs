/*
 * Zenject signal carrying a construction uid; BuilderHelper listens to it.
 */
using Zenject;

namespace Construct.Model
{
    public class FindConstructionPlace : Signal<string, FindConstructionPlace>
    {
    }
}
