// Robot stand-in, its boot loader: software burning (see Robot.cs; the release file and the burn
// are described at Server's Manager.Robot_burnning).
using System;
using System.Linq;
using Server;

namespace Robot
{
    public partial class Robot
    {
        /// <summary> In the boot loader the robot answers only the burn commands. </summary>
        public bool In_boot_loader;
        private string[] burn_header;
        private int blocks_received;

        partial void Register_updates()
        {
            commands["burn_mode"] = _ =>
            {
                Stop_streams();
                In_boot_loader = true;
                burn_header = null;
                blocks_received = 0;
                return new object[] { Type };
            };
            commands["burn_block"] = request =>
            {
                int index = int.Parse(request[1]);
                string[] words = request[2].Split(' ');
                if (!In_boot_loader)
                    throw new RefusedException("not in burn mode");
                if (index != blocks_received)
                    throw new RefusedException($"block {index} out of order, block {blocks_received} expected");
                if (index == 0)
                {
                    if (words.Length != 4 || words[0] != "ROBOT-FIRMWARE" || !int.TryParse(words[2], out _) || !int.TryParse(words[3], out _))
                        throw new RefusedException("no software header");
                    if (words[1] != Type.ToString())
                        throw new RefusedException($"the software is for {words[1]}, this robot is {Type}");
                    burn_header = words;
                }
                else if (!Block_intact(words))
                    throw new RefusedException($"block {index} is broken (checksum)");
                blocks_received++;
                return new object[] { index };
            };
            commands["burn_end"] = _ =>
            {
                int blocks = burn_header == null ? 0 : int.Parse(burn_header[3]);
                if (burn_header == null || blocks_received - 1 != blocks)
                    throw new RefusedException($"{Math.Max(blocks_received - 1, 0)} of {blocks} blocks received");
                // The new software starts with the default eeprom parameters, then restarts.
                Software_release_id = int.Parse(burn_header[2]);
                Eeprom_params = RobotApi.Eeprom_defaults(Type);
                In_boot_loader = false;
                restarting_until = DateTime.UtcNow.AddMilliseconds(Restart_ms);
                return new object[] { Software_release_id };
            };
        }

        /// <summary> A data block "hex checksum" whose checksum is the sum of its bytes modulo 256. </summary>
        private static bool Block_intact(string[] words)
        {
            try
            {
                return words.Length == 2 && Convert.FromHexString(words[0]).Sum(b => b) % 256 == Convert.ToInt32(words[1], 16);
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
