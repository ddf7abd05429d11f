[{"pid":"102","p_name":"橡木餐桌","p_pic":"table.jpg","comp_name":"家居馆"},{"pid":"103","p_name":"落地灯","p_pic":"lamp.jpg","comp_name":"家居馆"}]
