/*
 * Scene component that holds a Section and exposes its Uid and Element; Set assigns the section
 * and returns this for chaining, and Destory destroys the whole GameObject.
 */
using UnityEngine;

namespace Construct.Model
{
    public class ConstructionInstance : MonoBehaviour
    {
        [SerializeField] private Section _section;

        public string Uid
        {
            get { return _section.Uid; }
        }
        
        public string Element
        {
            get { return _section.Element; }
        }

        public Section Section
        {
            get { return _section; }
        }
        

        public ConstructionInstance Set(Section section)
        {
            this._section = section;

            return this;
        }

        public void Destory()
        {
            Destroy(gameObject);
        }
    }
}
