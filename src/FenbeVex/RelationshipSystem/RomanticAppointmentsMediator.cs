/*
 * An Injectable class with no members beyond its base.
 */
using FenbeVex.IoC;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentsMediator : Injectable
    {

    }
}
