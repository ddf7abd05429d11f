[{"industry_id":"3","industry_name":"家居","industry_icon":"","industry_list":"1"}]
