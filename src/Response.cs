/*
 * Wraps the parsed plants so the written JSON has a top-level plants array.
 */
namespace Elmerex
{
    using System.Collections.Generic;

    class Response
    {
        public List<Plant> plants { get; set; }

    }
}
