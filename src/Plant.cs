/*
 * Turns the service's plants text into Plant objects, each with an id, IP, address and paired
 * delivered and received readings. Parse cuts the text into plant segments, reads each header,
 * then passes the remaining pieces two at a time to the factories. Plants are yielded lazily, so
 * parsing runs only as the caller enumerates them.
 */
namespace Elmerex
{
    using System.Collections.Generic;

    class Plant
    {
        public string Id { get; set; }

        public string Ip { get; set; }

        public string Address { get; set; }

        public List<Delivered> Delivereds { get; set; }

        public List<Received> Recieveds { get; set; }

        public IEnumerable<Plant> Parse(string input)
        {
            string[] allPlants = input.Split(new string[] { "plant_" }, System.StringSplitOptions.None);

            int plantsLength = allPlants.Length;
            
            // Starts at 1 because the piece before the first marker is not a plant.
            for (int i = 1; i < plantsLength; i++)
            {
                string[] plantStrings = allPlants[i].Split('<');

                string plantMain = plantStrings[0];

                string[] plantMainString = plantMain.Split(' ');

                var plant = new Plant
                {
                    Id = plantMainString[0],
                    Ip = plantMainString[1],
                };

                int addressIndex = plant.Ip.Length + plant.Id.Length;

                plant.Address = plantMain.Substring(addressIndex + 2);

                int internalCollectionLength = plantStrings.Length;

                plant.Delivereds = new List<Delivered>();

                plant.Recieveds = new List<Received>();

                // Pieces come in pairs, with the odd index delivered and the next one received.
                for (int j = 1; j < internalCollectionLength; j+=2)
                {
                    string[] deliveredString = plantStrings[j].Split(':');
                    string[] receivedString = plantStrings[j + 1].Split(':');


                    plant.Delivereds.Add(this.DeliveredFactory(deliveredString));
                    plant.Recieveds.Add(this.ReceivedFactory(receivedString));
                }

                yield return plant;
            }
        }

        public Delivered DeliveredFactory(string[] deliveredString)
        {
            // Colon-split field 1 is the time; field 3 is the value, with '>' and then spaces
            // trimmed from its ends.
            return new Delivered(deliveredString[1].Trim(), deliveredString[3].Trim('>').Trim());
        }

        public Received ReceivedFactory(string[] receivedString)
        {
            return new Received(receivedString[1].Trim(), receivedString[3].Trim('>').Trim());
        }
    }
}
