/*
 * Holds one bidding-system preference: a label, an array of option name strings and the index of
 * the selected option. The constructors build the option names, and next, setActiveString and the
 * Active setter move the selection.
 */
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Linq;

namespace ZentaRa.Bidding
{
    public class SystemPreference
    {
        string[] options;
        string label;
        int active;
        
        public SystemPreference(int active, Preferences label, int[] subOptions)
        {
            this.active= active;
            this.label = "system."+label;
            // Flattens the groups into one array: with label X and subOptions {2, 3}, the names
            // are system.X.0.0, system.X.0.1, system.X.1.0, system.X.1.1 and system.X.1.2.
            options = new string[subOptions.Sum()];
            int cont = 0;
            int cont2 = 0;
            foreach (int numOptions in subOptions)
            {
                for (int i = 0; i < numOptions; i++)
                {
                    options[cont] = "system."+label+ "." + cont2 + "." + i;
                    cont++;
                }
                cont2++;
            }

        }

        public SystemPreference(int active, Preferences label, int numOptions)
        {
            this.active = active;
            this.label = "system." + label;
            options = new string[numOptions];
            for (int i = 0; i < numOptions; i++)
            {
                options[i] = "system." + label + "." + i;
            }
        }

        public SystemPreference(int active, Preferences label)
        {
            this.active = active;
            this.label = "system." + label;
            options = new string[2];
            // The two-option form uses shared names without the label, so index 0 is system.Yes
            // and index 1 is system.No.
            options[0] = "system.Yes";
            options[1] = "system.No";
        }

        public bool isActive(int numOption)
        {
            return this.active.Equals(numOption);
        }

        public string getOptionName(int numOption)
        {
            return options[numOption];
        }

        public string getOptionName()
        {
            return options[active];
        }

        public string next()
        {
            this.active++;
            // Wraps around: with three options, active 2 advances to 0.
            if (active == options.Length)
            {
                active = 0;
            }
            return options[active];
        }

        public void setActiveString(string option)
        {
            for (int i = 0; i < options.Length; i++)
            {
                // A case-insensitive match on the full option name; text that matches no option
                // throws ExecutionEngineException.
                if (options[i].ToLower().Equals(option.ToLower()))
                {
                    active = i;
                    return;
                }
            }
            throw new ExecutionEngineException("Opcion invalida en SystemPreference");
        }
        public int Active
        {
            get { return active; }
            // There is no range check here; getOptionName() and next index options with whatever
            // value is set.
            set { this.active= value  ;}
        }
        public string Label
        {
            get { return label; }
        }
    }
}
