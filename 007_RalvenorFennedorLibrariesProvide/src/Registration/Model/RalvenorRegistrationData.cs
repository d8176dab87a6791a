/*
 * Holds the contact details entered for a registration together with the host id of the machine
 * the object was created on. XmlSerializer writes it to the registration data file and reads it
 * back, so it keeps a parameterless constructor and settable properties. Equality compares every
 * field, including the host id.
 */
using Ralvenor.Fennedor.Libraries.Providers.Registration.Helpers;
using System;

namespace Ralvenor.Fennedor.Libraries.Providers.Registration.Model
{
    public class RalvenorRegistrationData
    {
        public ulong HostId { get; set; } 

        public string Company { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string Street { get; set; }

        public string Zipcode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Email { get; set; }

        public string Phonenumber { get; set; }

        public RalvenorRegistrationData()
        {
            // Every new instance starts with this machine's host id. When XmlSerializer reads a
            // file, it runs this constructor first and then overwrites HostId with the stored
            // value if the file has one.
            this.HostId = RalvenorHostIdCreator.GetHostId();
        }

        public override bool Equals(object otherObj)
        {
            try
            {
                if (otherObj == null)
                {
                    return false;
                }

                RalvenorRegistrationData other = otherObj as RalvenorRegistrationData;
                if (other == null)
                {
                    // The catch below turns this into false, so an object of another type compares
                    // unequal just as null does.
                    throw new ApplicationException($"Other object type is not of type RalvenorRegistrationData: {otherObj.GetType()}");
                }

                // Strings compare by value, so two null fields count as equal. HostId must match
                // as well, so the same details saved on another machine are unequal.
                return (this.City == other.City)
                    && (this.Company == other.Company)
                    && (this.Country == other.Country)
                    && (this.Email == other.Email)
                    && (this.Firstname == other.Firstname)
                    && (this.Lastname == other.Lastname)
                    && (this.Phonenumber == other.Phonenumber)
                    && (this.Street == other.Street)
                    && (this.Zipcode == other.Zipcode)
                    && (this.HostId== other.HostId)
                    ;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
