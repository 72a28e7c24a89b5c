/*
 * Holds a person's first and last name.
 */
using System;

namespace JalneTia
{
    public class FullName
    {
        private string _firstName;
        public string FirstName
        { 
            get 
            { 
                return this._firstName; 
            }

            set
            {
                this._firstName = value;
            }
        }

        private string _lastName;
        public string LastName 
        { 
            get 
            { 
                return this._lastName; 
            }

            set
            {
                this._lastName = value;
            }
        }

        public FullName(string firstName = null, string lastName = null)
        {
            // The constructor turns null into empty and trims, so (" Ann ", null) gives "Ann" and
            // "". The setters store values as given, untrimmed and possibly null.
            this._firstName = (firstName ?? String.Empty).Trim();
            this._lastName = (lastName ?? String.Empty).Trim();
        }
    }
}
